/*
 * Decision that reports true once the controller's OptionalRef is null, and false while it still
 * holds a reference.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "PluggableAI/Decisions/ShadowGhost/ParticleReachedPosition")]
public class ParticleReachedPositionDecision : Decision
{
    public override bool Decide(StateController m_Controller)
    {
        return ParticleReachedPosition(m_Controller);
    }

    bool ParticleReachedPosition(StateController m_Controller)
    {
        if (m_Controller.OptionalRef == null)
        {
            return true;
        }

        return false;
    }
}
