/*
 * Stops the first AudioSource in MyAudios whose clip name contains AudioName as a substring, so an
 * AudioName of Step would match a clip named FootStep.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "PluggableAI/Actions/StopAudio")]
public class StopAudioAction : AIAction
{
    public string AudioName;

    public override void Act(StateController m_Controller)
    {
        PlayAnimation(m_Controller);
    }

    public void PlayAnimation(StateController m_Controller)
    {
        AudioSource a = System.Array.Find(m_Controller.MyAudios, sound => sound.clip.name.Contains(AudioName));
        a.Stop();

    }
}
