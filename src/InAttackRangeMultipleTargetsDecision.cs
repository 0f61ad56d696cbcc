/*
 * Checks one chosen target against the attack range, measured from the controller's Eyes.
 * TargetPointer 0 selects the main Target, and any higher value selects the SecondaryTargets entry
 * at TargetPointer minus one.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "PluggableAI/Decisions/InAttackRangeMultipleTargets")]
public class InAttackRangeMultipleTargetsDecision : Decision
{
    [Range(0, 10)]
    public int TargetPointer;

    public override bool Decide(StateController m_Controller)
    {
        return InAttackRange(m_Controller);
    }

    private bool InAttackRange(StateController m_Controller)
    {

        if (TargetPointer == 0)
        {
            if ((Vector3.Distance(m_Controller.Eyes.position, m_Controller.Target.position) <= m_Controller.MyEnemyStats.AttackRange))
                return true;
        }
        else
        {
            // For example, TargetPointer 3 reads SecondaryTargets[2], so the array needs at least
            // TargetPointer entries.
            Vector3 SecondaryTarget = m_Controller.SecondaryTargets[TargetPointer - 1].position;

            if ((Vector3.Distance(m_Controller.Eyes.position, SecondaryTarget) <= m_Controller.MyEnemyStats.AttackRange))
                return true;


        }

        return false;

    }




}
