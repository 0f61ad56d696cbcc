/*
 * Switches one MonoBehaviour and one Collider on or off together. Awake applies the start state
 * chosen in the inspector, and Enable or Disable set both targets directly. When overTime is set,
 * either call also starts Timer, which flips both targets back after time seconds, so the change
 * is temporary. Either target may be left unassigned because every write checks for null.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// This class activates or deactivates any component or collider of a script.
/// </summary>
public class EnableDisable : MonoBehaviour
{
    #pragma warning disable 0649
    public MonoBehaviour targetScript;
    #pragma warning disable 0649
    public Collider targetCollider;
    public ShowState enabledState = ShowState.Invalid;
    public bool overTime;
    public float time;
    #pragma warning restore 0649

	// Use this for initialization
	void Awake () 
    {
		// Only the two start states act here; Invalid or any other value leaves both targets as
		// the scene set them.
		switch(enabledState)
        {
            case ShowState.HideFromStart:
                if(targetScript != null)
                {
                    targetScript.enabled = false;
                }
                if(targetCollider != null)
                {
                    targetCollider.enabled = false;
                }
                break;
            case ShowState.ShowFromStart:
                if (targetScript != null)
                {
                    targetScript.enabled = true;
                }
                if (targetCollider != null)
                {
                    targetCollider.enabled = true;
                }
                break;
        }
	}
	
    public void Enable()
    {
        if (targetScript != null)
        {
            targetScript.enabled = true;
        }
        if (targetCollider != null)
        {
            targetCollider.enabled = true;
        }
        if (overTime)
        {
            StartCoroutine(Timer());
        }
    }

    public void Disable()
    {
        if (targetScript != null)
        {
            targetScript.enabled = false;
        }
        if (targetCollider != null)
        {
            targetCollider.enabled = false;
        }
        if (overTime)
        {
            StartCoroutine(Timer());
        }
    }

    /// <summary>
    /// Inverts the current state rather than restoring a saved one, so each running timer flips
    /// once. Two Enable calls with overTime start two timers, and the targets end enabled again.
    /// With time at 0 or less the loop is skipped and the flip happens inside StartCoroutine, at
    /// once.
    /// </summary>
    IEnumerator Timer()
    {
        float timer = time;
        while (timer > 0f)
        {
            timer -= Time.deltaTime;
            yield return null;
        }

        if (targetScript != null)
        {
            targetScript.enabled = !targetScript.enabled;
        }
        if (targetCollider != null)
        {
            targetCollider.enabled = !targetCollider.enabled;
        }
    }

}
