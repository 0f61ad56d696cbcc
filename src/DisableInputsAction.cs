/*
 * Each Act sets the static InputManager.DeactiveInputs flag; EnableInputsAction clears the same
 * flag.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "PluggableAI/Actions/DisableInputs")]
public class DisableInputsAction : AIAction
{
    public override void Act(StateController m_Controller)
    {
        DisableInputs(m_Controller);
    }

    public void DisableInputs(StateController m_Controller)
    {
        InputManager.DeactiveInputs = true;
    }
}
