/*
 * Each Act subscribes a handler to the controller's trigger-enter event. The handler matches the
 * entering collider by name or tag, looks up a StateController on it, and logs when none is
 * attached.
 */
using UnityEngine;

[CreateAssetMenuAttribute(menuName = "PluggableAI/Actions/DeactivateAnotherAiOnTriggerEnter")]
public class DeactivateAnotherAiOnTriggerEnterAction : AIAction
{
    public string ToDeactivateName;
    public string ToDeactivateTag;
    
    public override void Act(StateController m_Controller)
    {
        DeactivateAnotherAi(m_Controller);
    }

    public void DeactivateAnotherAi(StateController m_Controller)
    {
        // The controller clears every event subscriber on each state change, so this subscription
        // lasts only for the current state.
        m_Controller.OnTriggerEn += ControllerOnTriggerEnter;
    }

    private void ControllerOnTriggerEnter(Collider other, StateController stateController)
    {
        if (other.name == ToDeactivateName || other.tag == ToDeactivateTag)
        {
            StateController foundStateController = other.GetComponent<StateController>();
            if (foundStateController == null)
            {
                Debug.Log("No StateController attached!");
                return;
            }
        }
    }
}
