/*
 * Latches a GameEvent for the state machine. When the asset is enabled it clears the latch and
 * registers itself with Event. OnEventRaised sets the latch, and the next Decide returns true once
 * and clears it. CheckAllTargets measures the main Target and then each secondary target against
 * LookRange from the controller's position.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "PluggableAI/Decisions/WaitForGameEvent")]
public class WaitForGameEventDecision : Decision
{
    public GameEvent Event;

    /// <summary>
    /// Shared by every controller using this asset, so one raise is consumed by whichever Decide
    /// runs first.
    /// </summary>
    private bool m_Rais;

    private void OnEnable()
    {
        m_Rais = false;
        Event.ResgisterAiListener(this);
    }

    public override bool Decide(StateController m_Controller)
    {
        return WaitForGameEvent(m_Controller);
    }

    private bool WaitForGameEvent(StateController m_Controller)
    {
        if (m_Rais)
        {
            m_Rais = false;
            return true;
        }

        return false;
    }

    public void OnEventRaised()
    {
        m_Rais = true;
    }

    public bool CheckAllTargets(StateController m_Controller)
    {


        if (Vector3.Distance(m_Controller.transform.position, m_Controller.Target.position) <= m_Controller.MyEnemyStats.LookRange)
        {
            return true;
        }



        for (int i = 0; i < m_Controller.SecondaryTargets.Length; i++)
        {
            if (Vector3.Distance(m_Controller.transform.position, m_Controller.SecondaryTargets[i].position) <= m_Controller.MyEnemyStats.LookRange)
            {
                return true;
            }

        }

        return false;
    }
}
