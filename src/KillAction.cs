/*
 * Marks the Target's Health as dead, then applies 100 damage. The damage lands at once, or through
 * the delayed LostHealth overload when Delay is nonzero.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "PluggableAI/Actions/Kill")]
public class KillAction : AIAction
{
    public float Delay;

	public override void Act(StateController m_Controller)
	{
		Kill(m_Controller);
	}

	public void Kill(StateController m_Controller)
	{
		m_Controller.Target.GetComponent<Health>().Dead = true;
        if(Delay == 0)
            m_Controller.Target.GetComponent<Health>().LostHealth(100);
        else
            m_Controller.Target.GetComponent<Health>().LostHealth(100,Delay);
    }
}
