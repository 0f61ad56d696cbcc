/*
 * Turns input off through the InputManager flags while this object is enabled, and turns it back
 * on when the object is disabled.
 */
using UnityEngine;

public class DisableInputsOnEnable : MonoBehaviour 
{
    private void OnEnable()
    {
        InputManager.DeactiveInputs = true;
        InputManager.AllowReenablingInputs = false;
    }

    private void Update()
    {
        // If another script clears the flag, it is turned off again on the next frame.
        if (InputManager.DeactiveInputs == false)
        {
            InputManager.AllowReenablingInputs = false;
            InputManager.DeactiveInputs = true;
        }
    }

    private void OnDisable()
    {
        InputManager.AllowReenablingInputs = true;
        InputManager.DeactiveInputs = false;
    }
}
