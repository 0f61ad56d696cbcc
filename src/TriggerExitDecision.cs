/*
 * The same one-shot pattern for trigger exits. Decide resubscribes ControllerOnTriggerExit without
 * duplicating it. The handler records the controller that an object matching TriggerableName or
 * TriggerableTag left. The following Decide for that controller clears the flag, unhooks the
 * handler and returns true.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "PluggableAI/Decisions/TriggerExit")]
public class TriggerExitDecision : Decision
{
    public string TriggerableName= "Player";
    public string TriggerableTag= "Player";

    MyTriggerCheckClass m_TriggerClass = new MyTriggerCheckClass();

    public override bool Decide(StateController m_Controller)
    {
        return TriggerExit(m_Controller);
    }

    private bool TriggerExit(StateController m_Controller)
    {
        m_Controller.OnTriggerEx -= ControllerOnTriggerExit;
        m_Controller.OnTriggerEx += ControllerOnTriggerExit;

        // A flag set for another controller is left untouched here, since the record holds just
        // one controller and the latest exit overwrites it.
        if (m_TriggerClass.m_stateController == m_Controller)
        {
            if (m_TriggerClass.m_ExitTriggered)
            {
                Debug.Log("PlayerExitAlley", m_Controller.gameObject);
                m_Controller.OnTriggerEx -= ControllerOnTriggerExit;
                m_TriggerClass.m_ExitTriggered = false;
                return true;
            }
        }
        return false;
    }

    void ControllerOnTriggerExit(Collider other, StateController stateController)
    {
        if (other.name == TriggerableName|| other.tag == TriggerableTag)
        {
            m_TriggerClass.m_stateController = stateController;
            m_TriggerClass.m_ExitTriggered = true;

        }
    }

    class MyTriggerCheckClass
    {
        public bool m_ExitTriggered;
        public StateController m_stateController;
    }


}
