/*
 * Like a fixed timer, but the wait is read from the controller's OptioanlFloatingNumbers entry at
 * PointerToMyFloating. Once that time has elapsed since Timer, it calls ControllerResetDelegates
 * and returns true.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "PluggableAI/Decisions/TimerFromBase")]
public class TimerFromBaseDecision : Decision
{
    public int PointerToMyFloating;


    public override bool Decide(StateController m_Controller)
    {
        return Timer(m_Controller);
    }

    private bool Timer(StateController m_Controller)
    {
        if (Time.time - m_Controller.Timer >= m_Controller.OptioanlFloatingNumbers[PointerToMyFloating].FloatingValue)
        {
            m_Controller.ControllerResetDelegates();
            return true;
        }


        return false;

    }

}
