/*
 * Uses the same hook-up as DeactivateObjectOnTriggerAction: Act subscribes one handler to the
 * controller event picked by TriggerType, and most handlers deactivate a touching object whose
 * name or tag matches. The trigger-stay handler differs: it ignores name and tag and deactivates
 * the collider only when it belongs to the controller's Target object, otherwise logging that the
 * target differs. Subscriptions last only until the controller's next state change.
 */
using UnityEngine;

[CreateAssetMenuAttribute(menuName = "PluggableAI/Actions/Hands/Hands_DeactivateObjectOnTrigger_Action")]
public class DeactivateObjectOnTriggerHandsAction : AIAction
{
    public string ToDeactivateName;
    public string ToDeactivateTag;
    /// <summary>
    /// Values outside the six trigger and collision cases fall through to default and hook nothing.
    /// </summary>
    [Tooltip("Only for trigger and collision!")]
    public Execution TriggerType = Execution.On_TriggerEnter;

    public override void Act(StateController m_Controller)
    {
        DeactivateObject(m_Controller);
    }

    public void DeactivateObject(StateController m_Controller)
    {
        switch (TriggerType)
        {
            case Execution.On_TriggerEnter:
                // Unsubscribing first means repeated Act calls leave a single handler attached,
                // not one per call.
                m_Controller.OnTriggerEn -= ControllerOnTriggerEnter;
                m_Controller.OnTriggerEn += ControllerOnTriggerEnter;
                break;
            case Execution.On_TriggerStay:
                m_Controller.OnTriggerSt -= ControllerOnTriggerStay;
                m_Controller.OnTriggerSt += ControllerOnTriggerStay;
                break;
            case Execution.On_TriggerExit:
                m_Controller.OnTriggerEx -= ControllerOnTriggerExit;
                m_Controller.OnTriggerEx += ControllerOnTriggerExit;
                break;
            case Execution.On_CollisionEnter:
                m_Controller.OnCollisionEn -= ControllerOnCollisionEnter;
                m_Controller.OnCollisionEn += ControllerOnCollisionEnter;
                break;
            case Execution.On_CollisionStay:
                m_Controller.OnCollisionSt -= ControllerOnCollisionStay;
                m_Controller.OnCollisionSt += ControllerOnCollisionStay;
                break;
            case Execution.On_CollisionExit:
                m_Controller.OnCollisionEx -= ControllerOnCollisionExit;
                m_Controller.OnCollisionEx += ControllerOnCollisionExit;
                break;
            default:
                break;
        }
    }

    private void ControllerOnTriggerEnter(Collider other, StateController stateController)
    {
        // A name or tag match alone deactivates the entering object.
        if (other.name == ToDeactivateName || other.tag == ToDeactivateTag)
        {
            other.gameObject.SetActive(false);
        }
    }

    private void ControllerOnTriggerStay(Collider other, StateController stateController)
    {
        // Compares GameObjects rather than colliders, so any collider on the Target's object
        // counts. The two logged IDs belong to the Target transform and to the collider, so they
        // differ even on a match.
        if (stateController.Target.gameObject == other.gameObject)
        {
            Debug.Log(stateController.Target.GetInstanceID() + " " + other.GetInstanceID());
            other.gameObject.SetActive(false);
        }
        else
        {
            Debug.Log("the target assigned is different!");
        }
    }

    private void ControllerOnTriggerExit(Collider other, StateController stateController)
    {
        if (other.name == ToDeactivateName || other.tag == ToDeactivateTag)
        {
            other.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Collision handlers test other.gameObject, since a Collision is not itself a component with a
    /// name or tag.
    /// </summary>
    private void ControllerOnCollisionEnter(Collision other, StateController stateController)
    {
        if (other.gameObject.name == ToDeactivateName || other.gameObject.tag == ToDeactivateTag)
        {
            other.gameObject.SetActive(false);
        }
    }

    private void ControllerOnCollisionStay(Collision other, StateController stateController)
    {
        if (other.gameObject.name == ToDeactivateName || other.gameObject.tag == ToDeactivateTag)
        {
            other.gameObject.SetActive(false);
        }
    }

    private void ControllerOnCollisionExit(Collision other, StateController stateController)
    {
        if (other.gameObject.name == ToDeactivateName || other.gameObject.tag == ToDeactivateTag)
        {
            other.gameObject.SetActive(false);
        }
    }

}
