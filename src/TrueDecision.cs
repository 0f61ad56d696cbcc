/*
 * Always returns true, so a transition using it is taken on the first evaluation.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "PluggableAI/Decisions/TrueDecision")]
public class TrueDecision :Decision
{
    public override bool Decide(StateController m_Controller)
    {
        return GoToTrue(m_Controller);
    }

    private bool GoToTrue(StateController m_Controller)
    {
        return true;


    }

}
