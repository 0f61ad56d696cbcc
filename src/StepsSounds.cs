/*
 * Treats the enabled AudioEvents component on this GameObject as the current step sound set.
 * SetStepSound switches by AudioEventsName: it enables the match and disables the one that was
 * enabled before. The animation event methods pass land and jump steps on to the current set.
 * Awake must find an enabled component, or CurrentAudioEvent starts as null.
 */
using UnityEngine;

public class StepsSounds : MonoBehaviour
{

    AudioEvents[] m_AudioEvents;

    AudioEvents m_LastAudioEvent;

    [HideInInspector]
    public AudioEvents CurrentAudioEvent;

    private void Awake()
    {
        m_AudioEvents = GetComponents<AudioEvents>();
        m_LastAudioEvent = FindEnable(m_AudioEvents);
        CurrentAudioEvent = m_LastAudioEvent;

    }

    /// <summary>
    /// If no name matches, CurrentAudioEvent stays as it was; if several match, the last one wins.
    /// The name check returns early when the match is already the enabled set.
    /// </summary>
    public void SetStepSound(string m_TypeName)
    {
        if (m_AudioEvents == null)
        {
            m_AudioEvents = GetComponents<AudioEvents>();
        }

        m_LastAudioEvent = FindEnable(m_AudioEvents);

        for (int i = 0; i < m_AudioEvents.Length; i++)
        {
            if (m_AudioEvents[i].AudioEventsName == m_TypeName)
            {
                CurrentAudioEvent = m_AudioEvents[i];
            }
        }


        if (CurrentAudioEvent.AudioEventsName == m_LastAudioEvent.AudioEventsName)
            return;

        CurrentAudioEvent.enabled = true;
        m_LastAudioEvent.enabled = false;
    }

    /// <summary>
    /// Returns the first enabled component; if none is enabled, it logs an error and returns null.
    /// </summary>
    private AudioEvents FindEnable(AudioEvents[] m_AudioEvents)
    {
        for (int i = 0; i < m_AudioEvents.Length; i++)
        {
            if (m_AudioEvents[i].enabled)
            {
                return m_AudioEvents[i];
            }
        }

        Debug.LogError("Script AudioEvents not found!");
        return null;
    }

    #region audio animation events methods

    public void CurrentLandStep()
    {
        CurrentAudioEvent.LandStep();
    }

    public void CurrentJumpStep()
    {
        CurrentAudioEvent.JumpStep();
    }

    #endregion


}
