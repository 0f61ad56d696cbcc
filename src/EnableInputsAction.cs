/*
 * Each Act clears the static InputManager.DeactiveInputs flag, reversing what DisableInputsAction
 * sets.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "PluggableAI/Actions/EnableInputs")]
public class EnableInputsAction : AIAction
{
    public override void Act(StateController m_Controller)
    {
        EnableInputs(m_Controller);
    }

    public void EnableInputs(StateController m_Controller)
    {
        InputManager.DeactiveInputs = false;
    }
}
