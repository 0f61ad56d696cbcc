/*
 * True once TimeToWait seconds have passed since the controller's Timer stamp; it then calls
 * ControllerResetDelegates before returning.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "PluggableAI/Decisions/Timer")]
public class TimerDecision : Decision
{
    public float TimeToWait = 0.5f;


    public override bool Decide(StateController m_Controller)
    {
        return  Timer(m_Controller);
    }

    private bool Timer(StateController m_Controller)
    {
        if (Time.time - m_Controller.Timer >= TimeToWait)
        {
            m_Controller.ControllerResetDelegates();
            return true;
        }


        return false;

    }

}
