using UnityEngine;

// Script created to disable the inputs "STRICTLY" every time a menu is opened. The other one can be overruled by
// the GUI scripts but no this one. Strictly means that no matter if another script wants to disable them,
// this one does it. Will only re-enable then the object is disabled/panel closed
public class DisableInputsOnEnableStrict : MonoBehaviour
{
    /// <summary>
    /// Blocks inputs for as long as this object is enabled. The flags are set once here and are not
    /// re-checked each frame.
    /// </summary>
    private void OnEnable()
    {
        InputManager.DeactiveInputs = true;
        InputManager.AllowReenablingInputs = false;
    }

    private void OnDisable()
    {
        InputManager.AllowReenablingInputs = true;
        InputManager.DeactiveInputs = false;
    }
}
