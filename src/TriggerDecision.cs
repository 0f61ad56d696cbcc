/*
 * Turns the controller's trigger-enter event into a one-shot decision. Decide keeps
 * ControllerOnTriggerEnter subscribed once. The handler stores which controller was entered by an
 * object matching TriggerableName or TriggerableTag and raises a flag. The next Decide for that
 * controller consumes the flag, unhooks the handler and returns true.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "PluggableAI/Decisions/Trigger")]
public class TriggerDecision : Decision
{
    public string TriggerableName= "Player";
    public string TriggerableTag= "Player";

    /// <summary>
    /// One record per asset, holding only the controller from the latest matching trigger.
    /// </summary>
    MyTriggerCheckClass m_TriggerClass = new MyTriggerCheckClass();

    public override bool Decide(StateController m_Controller)
    {
        return Trigger(m_Controller);
    }

    private bool Trigger(StateController m_Controller)
    {
        m_Controller.OnTriggerEn -= ControllerOnTriggerEnter;
        m_Controller.OnTriggerEn += ControllerOnTriggerEnter;

        if (m_TriggerClass.m_stateController == m_Controller)
        {
            if (m_TriggerClass.m_Triggered)
            {
                Debug.Log("PlayerEnterAlley", m_Controller.gameObject);
                m_Controller.OnTriggerEn -= ControllerOnTriggerEnter;
                m_TriggerClass.m_Triggered = false;
                return true;

            }
           
        }
        return false;

    }

    void ControllerOnTriggerEnter(Collider other, StateController stateController)
    {
        if (other.name == TriggerableName|| other.tag == TriggerableTag)
        {
            m_TriggerClass.m_stateController = stateController;
            m_TriggerClass.m_Triggered = true;

        }
    }

    class MyTriggerCheckClass
    {
        public bool m_Triggered;
        public StateController m_stateController;
    }
}
