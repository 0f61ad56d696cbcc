/*
 * Captures the world rotation in Awake. When RotationReset is called on an active component,
 * rewrites that rotation on three consecutive frames, then fires OnReset.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class ResetRotation : MonoBehaviour {

    Quaternion m_StartingRotation;
    public UnityEvent OnReset;
    int Frames = 3;

    void Awake () {

        m_StartingRotation = transform.rotation;
	}

    public void RotationReset()
    {
        // Inactive components cannot start coroutines, so the call is skipped.
        if (isActiveAndEnabled)
        {
            StartCoroutine(ForceRotation());
        }
    }

    IEnumerator ForceRotation()
    {
        for (int i = 0; i < Frames; i++)
        {
            transform.rotation = m_StartingRotation;

            yield return null;
        }

        OnReset.Invoke();
    }
}
