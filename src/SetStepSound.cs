/*
 * Swaps which AudioEvents component on the animator object is active while this state runs. On
 * entry it remembers the one that was enabled, enables the one whose AudioEventsName matches
 * ScriptToSet, and disables the remembered one. On exit it reverses the swap. With
 * SetStepSoundForUmbrella set, both steps are skipped while Mafurakontroller.mafuraIsOn is true.
 */
using UnityEngine;

public class SetStepSound : StateMachineBehaviour
{
    public string ScriptToSet;
    /// <summary>
    /// Kept from OnStateEnter so that OnStateExit can undo the same swap.
    /// </summary>
    AudioEvents m_AudioEvent;
    AudioEvents LastAudioEvent;
    public bool SetStepSoundForUmbrella;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (SetStepSoundForUmbrella == true)
        {
            if (Mafurakontroller.mafuraIsOn == true)
                return;
        }

        AudioEvents[] m_AudioEvents = animator.transform.GetComponents<AudioEvents>();

        // Must run before the target is enabled, or the search could return the target itself.
        LastAudioEvent = FindEnable(m_AudioEvents);
        
        for (int i = 0; i < m_AudioEvents.Length; i++)
        {
            // If more than one component has the same name, the last match wins.
            if (m_AudioEvents[i].AudioEventsName == ScriptToSet)
            {
                m_AudioEvent = m_AudioEvents[i];
            }
        }

        m_AudioEvent.enabled = true;
        LastAudioEvent.enabled = false;

    }

    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (SetStepSoundForUmbrella == true)
        {
            if (Mafurakontroller.mafuraIsOn == true)
                return;
        }

        m_AudioEvent.enabled = false;
        LastAudioEvent.enabled = true;
    }

    /// <summary>
    /// Returns the first enabled AudioEvents in component order, or logs an error and returns null
    /// when none is enabled.
    /// </summary>
    AudioEvents FindEnable(AudioEvents[] m_AudioEvents)
    {
        for (int i = 0; i < m_AudioEvents.Length; i++)
        {
            if (m_AudioEvents[i].enabled == true)
                return m_AudioEvents[i];
        }

        Debug.LogError("Script AudioEvents not found!");
        return null;
    }
}
