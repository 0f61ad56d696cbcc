/*
 * True whenever the controller's field-of-view component lists at least one visible target; the
 * count is logged on each such call.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "PluggableAI/Decisions/InFieldOfView")]
public class InFieldOfViewDecision : Decision
{
    public override bool Decide(StateController m_Controller)
    {
        return InRange(m_Controller);
    }

    private bool InRange(StateController m_Controller)
    {

        if (m_Controller.MyFieldOfView.VisibleTargets.Count != 0)
        {
            Debug.Log(m_Controller.MyFieldOfView.VisibleTargets.Count);


            return true;
        }

        return false;

    }




}
