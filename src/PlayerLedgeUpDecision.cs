/*
 * Mirrors the player singleton's ledge-climb UseIK flag, so this is true exactly while that flag
 * is set; the controller itself is not read.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "PluggableAI/Decisions/LedgeUp")]
public class PlayerLedgeUpDecision : Decision
{

    public override bool Decide(StateController m_Controller)
    {
        return LedgeUp(m_Controller);
    }

    private bool LedgeUp(StateController m_Controller)
    {        
            if (PlayerBehaviour.PlayerBehaviourInstance.MyledgeClimb.UseIK)
            {
                return true;
            }        

        return false;

    }
}
