/*
 * Sweeps a sphere of SphereCastRadius forward from the Eyes up to LookRange. If the first collider
 * hit is tagged Player, its transform becomes the controller's Target and the decision is true.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "PluggableAI/Decisions/Look")]
public class LookDecision : Decision
{
    public override bool Decide(StateController m_Controller)
    {
        return Look(m_Controller);
    }

    private bool Look(StateController m_Controller)
    {
        RaycastHit hit;

        // A visual aid only; it does not affect the result.
        Debug.DrawRay(m_Controller.Eyes.position, m_Controller.Eyes.forward.normalized * m_Controller.MyEnemyStats.LookRange, Color.green);

        if (Physics.SphereCast(m_Controller.Eyes.position, m_Controller.MyEnemyStats.SphereCastRadius, m_Controller.Eyes.forward,
            out hit, m_Controller.MyEnemyStats.LookRange)
                && hit.collider.CompareTag("Player"))
        {
            m_Controller.Target = hit.transform;
            return true;
        }

        return false;
    }
}
