/*
 * A band check in the x–y plane: Target passes when its x is within half of LookRange of the Eyes
 * and its y is within YOffset, with z ignored.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "PluggableAI/Decisions/InXRange")]
public class InXRangeDecision : Decision
{
    public float YOffset=2;

    public override bool Decide(StateController m_Controller)
    {
        return InXRange(m_Controller);
    }

    private bool InXRange(StateController m_Controller)
    {

        // For LookRange 8 and YOffset 2, a target 3 units to the side and 1.5 units higher passes.
        if (Mathf.Abs(m_Controller.Eyes.position.x - m_Controller.Target.position.x) <= m_Controller.MyEnemyStats.LookRange/2)
        {
            if (Mathf.Abs(m_Controller.Eyes.position.y- m_Controller.Target.position.y) <= YOffset)
            {

                return true;

            }
            
        }


        return false;

    }

}
