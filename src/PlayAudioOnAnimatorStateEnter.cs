/*
 * Plays a sound when an animator state is entered: either a named AudioManager sound or
 * MyAudioClip on the animator object's AudioSource. The AudioSource found on entry is kept in a
 * field so that leaving the state can stop it when StopOnExit is set. Sounds played through
 * AudioManager are not stopped on exit.
 */
using UnityEngine;

public class PlayAudioOnAnimatorStateEnter : StateMachineBehaviour
{

    public bool FromAudioManager;
    public string AudioManagerSoundName;

    public AudioClip MyAudioClip;
    private AudioSource m_AudioSource;
    public bool StopOnExit = true;

    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (FromAudioManager)
        {
            AudioManager.AudioManagerInstant.Play(AudioManagerSoundName);
        }
        else if (!FromAudioManager)
        {
            // Assigning clip and calling Play replaces whatever this AudioSource was playing.
            m_AudioSource = animator.GetComponent<AudioSource>();
            m_AudioSource.clip = MyAudioClip;
            m_AudioSource.Play();
        }

    }

    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // Only the clip on the local AudioSource is stopped; m_AudioSource is the one stored on
        // entry.
        if (!FromAudioManager)
        {
            if (StopOnExit == true)
                m_AudioSource.Stop();
        }
        else
        {
            return;
        }
    }
}
