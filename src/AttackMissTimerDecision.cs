/*
 * Reports when an attacker that has started an attack lets the target get out of attack range. It
 * keeps separate timer, in-range and attacking flags for every controller that calls it. Decide
 * loads one controller's saved values into the shared scratch fields, runs AttackMiss on them,
 * then writes them back. That lets one asset serve many controllers.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "PluggableAI/Decisions/AttackMissTimer")]
public class AttackMissTimerDecision : Decision
{
    public float TimeToWait = 0.5f;
    /// <summary>
    /// Scratch copies of the per-controller values; they hold meaning only during a single Decide
    /// call.
    /// </summary>
    private float m_Timer;
    private bool InRange;
    private bool Attacking;
    private readonly Dictionary<StateController, float> m_Timers = new Dictionary<StateController, float>();
    private readonly Dictionary<StateController, bool> m_InRange = new Dictionary<StateController, bool>();
    private readonly Dictionary<StateController, bool> m_Attacking = new Dictionary<StateController, bool>();


    public override bool Decide(StateController m_Controller)
    {
        m_Timers.TryGetValue(m_Controller, out m_Timer);
        m_InRange.TryGetValue(m_Controller, out InRange);
        m_Attacking.TryGetValue(m_Controller, out Attacking);
        bool decided = AttackMiss(m_Controller);
        m_Timers[m_Controller] = m_Timer;
        m_InRange[m_Controller] = InRange;
        m_Attacking[m_Controller] = Attacking;
        return decided;
    }

    private bool AttackMiss(StateController m_Controller)
    {
        // This check runs before the range update, so Attacking is not cleared on this path. Later
        // calls keep returning true while the target stays out of range.
        if (Attacking && Vector3.Distance(m_Controller.transform.position, m_Controller.Target.position) > m_Controller.MyEnemyStats.AttackRange)
            return true;


        if (Vector3.Distance(m_Controller.transform.position, m_Controller.Target.position) <= m_Controller.MyEnemyStats.AttackRange)
        {
            if (!InRange)
            {
                Attacking = true;
                InRange = true;
                m_Timer = Time.time;
            }

            // After TimeToWait seconds in range, InRange is cleared so the next call re-arms the
            // timer, while Attacking stays true.
            if (Time.time - m_Timer >= TimeToWait)
                InRange = false;


        }
        else
        {
            Attacking = false;
        }

        return false;
    }

}
