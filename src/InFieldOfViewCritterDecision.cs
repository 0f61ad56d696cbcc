/*
 * Reports true whenever the field-of-view component sees any target. The exception is when
 * SecondaryTargets[0] is among the visible ones while the player's ledge climb has UseIK set; then
 * it returns false.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "PluggableAI/Decisions/Critter/InFieldOfView")]
public class InFieldOfViewCritterDecision : Decision
{
    public override bool Decide(StateController m_Controller)
    {
        return InRange(m_Controller);
    }

    private bool InRange(StateController m_Controller)
    {
        if (m_Controller.MyFieldOfView.VisibleTargets.Count != 0)
        {
            if (m_Controller.MyFieldOfView.VisibleTargets.Exists(player => player.MyTransform ==
                m_Controller.SecondaryTargets[0]))
            {
                if (PlayerBehaviour.PlayerBehaviourInstance.MyledgeClimb.UseIK)
                {
                    return false;
                }
            }
            // Logs the visible count on each call that returns true.
            Debug.Log(m_Controller.MyFieldOfView.VisibleTargets.Count);

            return true;
        }

        return false;

    }




}
