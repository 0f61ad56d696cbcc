/*
 * Decision that returns true when the target is within AttackRange and the player is neither dead
 * nor using ledge-climb IK.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "PluggableAI/Decisions/MannequinKillDecision")]
public class MannequinKillDecision : Decision
{
    public override bool Decide(StateController m_Controller)
    {
        return KillDecision(m_Controller);
    }

    bool KillDecision(StateController m_Controller)
    {
        // Example: with AttackRange 2, a distance of 2 passes because the test is inclusive, and
        // 2.1 fails.
        if (Vector3.Distance(m_Controller.transform.position, m_Controller.Target.position) <= 
            m_Controller.MyEnemyStats.AttackRange && !PlayerBehaviour.PlayerBehaviourInstance.MyHealth.Dead && !PlayerBehaviour.PlayerBehaviourInstance.MyledgeClimb.UseIK)
        {
            return true;
        }

        return false;
    }
}
