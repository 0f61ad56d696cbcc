/*
 * Each time the component is enabled, it runs two passes. One enables the listed scripts and
 * colliders and fires the activation event. The other disables or destroys other listed scripts
 * and colliders and fires the deactivation event. Either pass can first wait a real-time delay.
 * Whichever pass finishes second then applies the self-cleanup options: deactivating the
 * GameObject, disabling this component or destroying it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class ActivateDeactivateOnEnable : MonoBehaviour {

	public MonoBehaviour[] ScriptsToActivate;
	public MonoBehaviour[] ScriptsToDeactivate;
    public MonoBehaviour[] ScriptsToDestroy;
    public Collider[] CollidersToActivate;
    public Collider[] CollidersToDeactivate;
    public Collider[] CollidersToDestroy;
    public UnityEvent UnityEventWhenActivating, UnityEventWhenDeactivating;
    public bool ForceActiveTriggers = false;

    public bool DeactivateGameObject = false;
    public bool DeactivateComponent = true;
    public bool DestroyComponent;

    public bool UseDelayOnActivate, UseDelayOnDeactivateAndDestroy;
    public float DelayForActivate, DelayForDeactivateAndDestroy;

    /// <summary>
    /// Set by whichever pass runs first, so the self-cleanup options apply only after both passes
    /// have done their work.
    /// </summary>
    private bool OneAlreadyExecuted;

    void OnEnable () {

        OneAlreadyExecuted = false;

        if (UseDelayOnActivate)
            StartCoroutine(ActivateAfterDelay());
        else
            Activate();

        // When both passes are immediate, Activate has already set the flag, so this call is the
        // one that applies the self-cleanup.
        if (UseDelayOnDeactivateAndDestroy)
            StartCoroutine(DeactivateAndDestroyAfterDelay());
        else
            DeactivateAndDestroy();
	}

    IEnumerator ActivateAfterDelay()
    {
       // Unscaled time, so the wait still ends while Time.timeScale is zero.
       yield return new WaitForSecondsRealtime(DelayForActivate);
       Activate();
    }

    IEnumerator DeactivateAndDestroyAfterDelay()
    {
        yield return new WaitForSecondsRealtime(DelayForDeactivateAndDestroy);
        DeactivateAndDestroy();
    }

    void Activate()
    {
        UnityEventWhenActivating.Invoke();
        foreach (MonoBehaviour mb in ScriptsToActivate)
        {
            // This is an exact type comparison, so a subclass of ActiveTrigger is enabled without
            // SortTrigger being called.
            if(ForceActiveTriggers && mb.GetType() == typeof(ActiveTrigger))
            {
                ((ActiveTrigger)mb).SortTrigger();
            }

            mb.enabled = true;
        }
        foreach(Collider col in CollidersToActivate)
        {
            col.enabled = true;
        }

        // Example: with a 2 s activate delay and no deactivate delay, DeactivateAndDestroy runs
        // first and sets the flag, so Activate applies the cleanup 2 s later.
        if (OneAlreadyExecuted)
        {
            if (DeactivateGameObject)
            {
                gameObject.SetActive(false);
            }
            if (DeactivateComponent)
            {
                enabled = false;
            }
            if (DestroyComponent)
            {
                Destroy(this);
            }
        }
        OneAlreadyExecuted = true;
    }

    void DeactivateAndDestroy()
    {
        UnityEventWhenDeactivating.Invoke();

        foreach (MonoBehaviour mb in ScriptsToDeactivate)
        {
            mb.enabled = false;
        }
        foreach (Collider col in CollidersToDeactivate)
        {
            col.enabled = false;
        }

        foreach (MonoBehaviour mb in ScriptsToDestroy)
        {
            Destroy(mb);
        }

        if (OneAlreadyExecuted)
        {
            if (DeactivateGameObject)
            {
                gameObject.SetActive(false);
            }
            if (DeactivateComponent)
            {
                enabled = false;
            }
            if (DestroyComponent)
            {
                Destroy(this);
            }
        }
        OneAlreadyExecuted = true;
    }
}
