/*
 * Deals the controller's AttackDamage to the Target's Health on each Act call, so repeated calls
 * repeat the damage.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "PluggableAI/Actions/Hit")]
public class HitAction : AIAction
{
	public override void Act(StateController m_Controller)
	{
		Hit(m_Controller);
	}

	public void Hit(StateController m_Controller)
	{
		m_Controller.Target.GetComponent<Health>().LostHealth(m_Controller.MyEnemyStats.AttackDamage);
	}
}
