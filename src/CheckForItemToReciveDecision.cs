/*
 * Returns true whenever a required item is set. As a side effect, each such call asks the game
 * manager to start collectible selection with the controller's correct, wrong and cancel states.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "PluggableAI/Decisions/CheckForItemToRecive")]
public class CheckForItemToReciveDecision : Decision
{
    public override bool Decide(StateController m_Controller)
    {
        return CheckForItem(m_Controller);
    }

    private bool CheckForItem(StateController m_Controller)
    {
        if (m_Controller.RequiredItem == null)
            return false;
        GameManagerScript.Instant.StartCollectibleSelection(m_Controller.RequiredItem, m_Controller.CorrectState, m_Controller.WrongState,
            null, m_Controller.CancelState, 0f, false);

        return true;
    }
}
