/*
 * True whenever the Health component on the controller's Target reports Dead as false;
 * MannequinKillAction is one place that sets that flag to true.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "PluggableAI/Decisions/RespawnAfterPlayerComeAliveAgainDecision")]
public class RespawnAfterPlayerComeAliveAgainDecision : Decision
{

    public override bool Decide(StateController m_Controller)
    {
        return RespawnDecision(m_Controller);
    }

    private bool RespawnDecision(StateController m_Controller)
    {
        if (!m_Controller.Target.GetComponent<Health>().Dead)
            return true;

        return false;
    }
}
