/*
 * Consumes the controller's OptionalChangeStateCondition flag. A set flag yields true once and is
 * cleared, so later calls return false until something such as ShadowGhostSpawnAction sets it
 * again.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "PluggableAI/Decisions/OptionalChangeState")]
public class OptionalChangeStateDecision : Decision
{
    public override bool Decide(StateController m_Controller)
    {
        return OptionalChangeState(m_Controller);
    }

    private bool OptionalChangeState(StateController m_Controller)
    {
        if (m_Controller.OptionalChangeStateCondition)
        {
            m_Controller.OptionalChangeStateCondition = false;
            return true;
        }



        return false;
    }
}
