using UnityEngine;

[CreateAssetMenu(menuName = "PluggableAI/Decisions/Hit")]
public class HitDecision : Decision
{
    public string HitableName = "Player";
    public string HitableTag = "Player";

    private bool m_Hitted;

    public override bool Decide(StateController m_Controller)
    {
        return Hit(m_Controller);
    }

    private bool Hit(StateController m_Controller)
    {
        // Removing before adding keeps exactly one subscription even though this runs every frame.
        m_Controller.OnCollisionEn -= ControllerOnCollisionEnter;
        m_Controller.OnCollisionEn += ControllerOnCollisionEnter;

        if (m_Hitted)
        {
            // After a hit the handler is unhooked, and the flag is cleared so each hit counts
            // once.
            m_Controller.OnCollisionEn -= ControllerOnCollisionEnter;
            m_Hitted = false;
            return true;

        }

        return false;

    }

    void ControllerOnCollisionEnter(Collision collision, StateController stateController)
    {
        // A match on either the name or the tag counts.
        if(collision.gameObject.name==HitableName || collision.gameObject.tag==HitableTag)
        {
            m_Hitted = true;

        }
    }
}
