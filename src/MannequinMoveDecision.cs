/*
 * Decision that returns true only when the controller's first optional object and the player's
 * lantern are both inactive and the target lies within LookRange.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "PluggableAI/Decisions/MannequinMoveDecision")]
public class MannequinMoveDecision : Decision
{
    public override bool Decide(StateController m_Controller)
    {
        return MoveDecision(m_Controller);
    }

    bool MoveDecision(StateController m_Controller)
    {
        // OptionalGameObjects needs at least one element, or indexing it throws.
        if (!m_Controller.OptionalGameObjects[0].activeSelf && !PlayerBehaviour.PlayerBehaviourInstance.LanternItem.activeSelf &&
            Vector3.Distance(m_Controller.transform.position, m_Controller.Target.position) <= m_Controller.MyEnemyStats.LookRange)
        {
            return true;
        }

        return false;
    }
}
