/*
 * Plays one of the controller's audio sources after a fixed or random delay. Despite its name,
 * PlayAnimation is the method that picks the source and starts it.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "PluggableAI/Actions/PlayAudio")]
public class PlayAudioAction : AIAction
{
    public string AudioName;
    public float Delay;
    public bool RandomDelay;

    public float MinDelay;
    public float MaxDelay;

    public override void Act(StateController m_Controller)
    {
        PlayAnimation(m_Controller);
    }

    public void PlayAnimation(StateController m_Controller)
    {
        // Array.Find returns the first source whose clip name contains AudioName as a substring,
        // or null if none matches.
        AudioSource s = System.Array.Find(m_Controller.MyAudios, sound => sound.clip.name.Contains(AudioName));
        // Random.Range for floats can return either bound, so MinDelay 0.5 and MaxDelay 2 give a
        // delay from 0.5 to 2 seconds.
        if (RandomDelay)
        {
            //call with a random delay between two values
            s.PlayDelayed(UnityEngine.Random.Range(MinDelay, MaxDelay));
        }
        else 
        {
            s.PlayDelayed(Delay);
        }
    }


}
