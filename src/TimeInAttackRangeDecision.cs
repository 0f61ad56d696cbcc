using UnityEngine;

[CreateAssetMenu(menuName = "PluggableAI/Decisions/TimeInAttackRange")]
public class TimeInAttackRangeDecision : Decision
{
    public float TimeToWait = 0.5f;
    public float AttackRangeOffSet;
    private float m_Timer;
    private bool InRange;

    public override bool Decide(StateController m_Controller)
    {
        return TimeInAttackRange(m_Controller);
    }

    private bool TimeInAttackRange(StateController m_Controller)
    {

        // AttackRangeOffSet widens or shrinks the range just for this check.
        if ((Vector3.Distance(m_Controller.transform.position, m_Controller.Target.position) <= m_Controller.MyEnemyStats.AttackRange + AttackRangeOffSet))
        {
            if (!InRange)
            {
                InRange = true;
                m_Timer = Time.time;
            }

            // Fires once TimeToWait has passed, then rearms, so staying in range fires again every
            // TimeToWait.
            if (Time.time - m_Timer >= TimeToWait)
            {
                InRange = false;
                return true;
            }
        }
        else
        {
            // Leaving range resets the wait.
            InRange = false;
        }
        return false;



    }

}
