/*
 * While the assigned Health reports Dead, puts the lever back for the next round each frame:
 * re-enables its ActiveTrigger, plays Idle, freezes the Animator and stops every AudioSource on
 * the object.
 */
using UnityEngine;

/// <summary>
/// Reset lever to idle state for next game
/// </summary>
public class LeverReset : MonoBehaviour
{
    public Health PlayerHealth;

    private Animator m_Animator;
    private ActiveTrigger m_Trigger;
    private AudioSource[] audioSources;

    void Awake()
    {
        m_Trigger = GetComponent<ActiveTrigger>();
        m_Animator = GetComponent<Animator>();
        audioSources = GetComponents<AudioSource>();
    }

    // Update is called once per frame
    void Update()
    {
        if (!m_Animator.enabled)
        {
            // Turned back on every frame; while Dead is true it is disabled again below, so it
            // keeps running only once Dead is false.
            m_Animator.enabled = true;
        }

        if (PlayerHealth.Dead)
        {
            m_Trigger.enabled = true;
            m_Animator.Play("Idle");
            m_Animator.enabled = false;
            if (audioSources != null)
            {
                foreach (AudioSource audio in audioSources)
                {
                    audio.Stop();
                }
            }
        }
    }
}
