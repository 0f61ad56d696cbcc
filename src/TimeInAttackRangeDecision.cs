/*
 * Fires after the target has stayed within AttackRange plus AttackRangeOffSet for TimeToWait
 * seconds. It tracks a start time and an in-range flag per controller. Decide copies one
 * controller's stored values into the scratch fields, evaluates, and saves them back, so one asset
 * serves many controllers.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "PluggableAI/Decisions/TimeInAttackRange")]
public class TimeInAttackRangeDecision : Decision
{
    public float TimeToWait = 0.5f;
    public float AttackRangeOffSet;
    private float m_Timer;
    private bool InRange;
    private readonly Dictionary<StateController, float> m_Timers = new Dictionary<StateController, float>();
    private readonly Dictionary<StateController, bool> m_InRange = new Dictionary<StateController, bool>();

    public override bool Decide(StateController m_Controller)
    {
        m_Timers.TryGetValue(m_Controller, out m_Timer);
        m_InRange.TryGetValue(m_Controller, out InRange);
        bool decided = TimeInAttackRange(m_Controller);
        m_Timers[m_Controller] = m_Timer;
        m_InRange[m_Controller] = InRange;
        return decided;
    }

    private bool TimeInAttackRange(StateController m_Controller)
    {

        if ((Vector3.Distance(m_Controller.transform.position, m_Controller.Target.position) <= m_Controller.MyEnemyStats.AttackRange + AttackRangeOffSet))
        {
            if (!InRange)
            {
                InRange = true;
                m_Timer = Time.time;
            }

            // With TimeToWait 0.5 and entry at time 10.0, a call at 10.3 returns false and one at
            // 10.5 returns true. Clearing InRange then restarts the wait from the next call, so it
            // fires again about 0.5 seconds later while the target stays.
            if (Time.time - m_Timer >= TimeToWait)
            {
                InRange = false;
                return true;
            }
        }
        else
        {
            InRange = false;
        }
        return false;



    }

}
