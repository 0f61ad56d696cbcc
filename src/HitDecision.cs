/*
 * Turns collision callbacks from a controller into a one-shot decision. Each Decide call hooks
 * ControllerOnCollisionEnter to that controller's collision event. The handler records controllers
 * that touched an object matching HitableName or HitableTag, and the next Decide for that
 * controller consumes the record and returns true.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "PluggableAI/Decisions/Hit")]
public class HitDecision : Decision
{
    public string HitableName = "Player";
    public string HitableTag = "Player";

    private readonly HashSet<StateController> m_HittedControllers = new HashSet<StateController>();

    public override bool Decide(StateController m_Controller)
    {
        return Hit(m_Controller);
    }

    private bool Hit(StateController m_Controller)
    {
        // Removing before adding keeps the handler from being subscribed more than once, even
        // though Decide runs over and over.
        m_Controller.OnCollisionEn -= ControllerOnCollisionEnter;
        m_Controller.OnCollisionEn += ControllerOnCollisionEnter;

        if (m_HittedControllers.Remove(m_Controller))
        {
            // After a hit the handler is unhooked, and this controller's entry is cleared so each
            // hit counts once.
            m_Controller.OnCollisionEn -= ControllerOnCollisionEnter;
            return true;

        }

        return false;

    }

    void ControllerOnCollisionEnter(Collision collision, StateController stateController)
    {
        if(collision.gameObject.name==HitableName || collision.gameObject.tag==HitableTag)
        {
            m_HittedControllers.Add(stateController);

        }
    }
}
