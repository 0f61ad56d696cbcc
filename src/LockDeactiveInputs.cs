/*
 * Holds InputManager.AllowReenablingInputs false while this component is enabled and sets it back
 * to true when disabled, logging any exception instead of throwing it.
 */
using UnityEngine;

public class LockDeactiveInputs : MonoBehaviour {

    private void OnEnable()
    {
        try
        {
            InputManager.AllowReenablingInputs = false;
        }
        catch (System.Exception e)
        {
            Debug.LogError(e);
        }
    }

    private void OnDisable()
    {
        try
        {
            InputManager.AllowReenablingInputs = true;
        }
        catch (System.Exception e)
        {
            Debug.LogError(e);
        }
    }
}
