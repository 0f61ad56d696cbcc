/*
 * True when the distance from the controller's Eyes to its Target is at most the enemy stats'
 * AttackRange; for example, 1.8 units against a range of 2 passes.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "PluggableAI/Decisions/InAttackRange")]
public class InAttackRangeDecision : Decision
{

    public override bool Decide(StateController m_Controller)
    {
        return InAttackRange(m_Controller);
    }

    private bool InAttackRange(StateController m_Controller)
    {
        if (
            (Vector3.Distance(m_Controller.Eyes.position, m_Controller.Target.position) <= m_Controller.MyEnemyStats.AttackRange)
            )
        {
            return true;
        }


        return false;

    }




}
