/*
 * Chooses between two mirrored sets of changes depending on whether the game manager reports
 * LevelToCheck as completed, evaluated once per enable. The completed branch uses the IfUnlocked
 * fields and the other branch the IfLocked fields. Each branch fires its UnityEvent, enables,
 * disables and destroys the listed scripts, then optionally turns off its GameObject or disables
 * or destroys this component. Evaluation may be deferred by an end-of-frame wait and a real-time
 * delay.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class ActivateDeactivateOnLevelCompleted : MonoBehaviour
{

    public DreamUnlockables.DreamLevel LevelToCheck;
    public MonoBehaviour[] ScriptsToActivateIfUnlocked;
    public MonoBehaviour[] ScriptsToDeactivateIfUnlocked;
    public MonoBehaviour[] ScriptsToActivateIfLocked;
    public MonoBehaviour[] ScriptsToDeactivateIfLocked;
    public MonoBehaviour[] ScriptsToDestroyIfUnlocked;
    public MonoBehaviour[] ScriptsToDestroyIfLocked;
    public UnityEvent EventIfUnlocked, EventIfLocked;
    public bool ForceActiveTriggersIfUnlocked = false, ForceActiveTriggersIfLocked = false;

    public bool DeactivateGameObjectIfUnlocked = false, DeactivateGameObjectIfLocked = false;
    /// <summary>
    /// With the defaults, the component disables itself after the completed branch but stays
    /// enabled after the other.
    /// </summary>
    public bool DeactivateComponentIfLocked, DeactivateComponentIfUnlocked = true;
    public bool DestroyComponentIfUnlocked, DestroyComponentIfLocked;

    public bool UseDelay;
    public float Delay;
    private bool DelayFinished;

    public bool WaitForFirstFrameAfterEnabled;
    void OnEnable()
    {
        DelayFinished = false;
        // Without either option the level check runs immediately in OnEnable; otherwise the
        // coroutine applies the waits in order.
        if (UseDelay || WaitForFirstFrameAfterEnabled)
        {
            StartCoroutine(ActivateDeactivateAfterDelay());
        }
        else
        {
            ActivateDeactivate();
        }
    }

    IEnumerator ActivateDeactivateAfterDelay()
    {
        if(WaitForFirstFrameAfterEnabled)
        {
            yield return new WaitForEndOfFrame();
        }
        if (UseDelay)
        {
            // Measured in unscaled seconds, so setting Time.timeScale to zero does not stall it.
            yield return new WaitForSecondsRealtime(Delay);
        }

        ActivateDeactivate();
    }
    /// <summary>
    /// Execute activate and deactivate, depending on whether the level is completed.
    /// </summary>
    private void ActivateDeactivate()
    {
        // The branch is fixed at this moment, and completing the level later has no effect until
        // the component is enabled again.
        if (GameManagerScript.Instant.HasCompletedLevel(LevelToCheck))
        {
            EventIfUnlocked.Invoke();
            foreach (MonoBehaviour mb in ScriptsToActivateIfUnlocked)
            {
                // Only an object whose exact type is ActiveTrigger gets SortTrigger before being
                // enabled.
                if (ForceActiveTriggersIfUnlocked && mb.GetType() == typeof(ActiveTrigger))
                {
                    ((ActiveTrigger)mb).SortTrigger();
                }

                mb.enabled = true;
            }
            foreach (MonoBehaviour mb in ScriptsToDeactivateIfUnlocked)
            {
                mb.enabled = false;
            }

            // Destroy removes these scripts at the end of the frame, after the disable list has
            // already run.
            foreach (MonoBehaviour mb in ScriptsToDestroyIfUnlocked)
            {
                Destroy(mb);
            }

            if (DeactivateGameObjectIfUnlocked)
            {
                gameObject.SetActive(false);
            }

            if (DeactivateComponentIfUnlocked)
            {
                enabled = false;
            }

            if (DestroyComponentIfUnlocked)
            {
                Destroy(this);
            }
        }
        else
        {
            EventIfLocked.Invoke();
            foreach (MonoBehaviour mb in ScriptsToActivateIfLocked)
            {
                if (ForceActiveTriggersIfLocked && mb.GetType() == typeof(ActiveTrigger))
                {
                    ((ActiveTrigger)mb).SortTrigger();
                }

                mb.enabled = true;
            }
            foreach (MonoBehaviour mb in ScriptsToDeactivateIfLocked)
            {
                mb.enabled = false;
            }

            foreach (MonoBehaviour mb in ScriptsToDestroyIfLocked)
            {
                Destroy(mb);
            }

            // A deactivated GameObject stops this component's coroutines and runs OnEnable again
            // when reactivated.
            if (DeactivateGameObjectIfLocked)
            {
                gameObject.SetActive(false);
            }

            if (DeactivateComponentIfLocked)
            {
                enabled = false;
            }

            if (DestroyComponentIfLocked)
            {
                Destroy(this);
            }
        }
    }
}
