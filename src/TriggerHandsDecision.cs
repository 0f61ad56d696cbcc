/*
 * A one-shot trigger-enter decision that also retargets. When an object matching TriggerableName
 * or TriggerableTag enters a controller's trigger, the handler records that controller, raises the
 * flag and makes the entering object's transform its Target. The next Decide for that controller
 * clears the flag, unhooks the handler and returns true.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "PluggableAI/Decisions/Hands/Hands_Trigger_Decision")]
public class TriggerHandsDecision : Decision
{
    public string TriggerableName = "Player";
    public string TriggerableTag = "Player";

    MyTriggerCheckClass m_TriggerClass = new MyTriggerCheckClass();

    public override bool Decide(StateController m_Controller)
    {
        return Trigger(m_Controller);
    }

    private bool Trigger(StateController m_Controller)
    {
        // Remove-then-add keeps the handler from piling up across repeated Decide calls.
        m_Controller.OnTriggerEn -= ControllerOnTriggerEnter;
        m_Controller.OnTriggerEn += ControllerOnTriggerEnter;

        if (m_TriggerClass.m_stateController == m_Controller)
        {
            if (m_TriggerClass.m_Triggered)
            {
                m_Controller.OnTriggerEn -= ControllerOnTriggerEnter;
                m_TriggerClass.m_Triggered = false;
                return true;

            }

        }
        return false;

    }

    void ControllerOnTriggerEnter(Collider other, StateController stateController)
    {
        if (other.name == TriggerableName || other.tag == TriggerableTag)
        {
            m_TriggerClass.m_stateController = stateController;
            m_TriggerClass.m_Triggered = true;
            stateController.Target = other.transform;

        }
    }

    class MyTriggerCheckClass
    {
        public bool m_Triggered;
        public StateController m_stateController;
    }
}
