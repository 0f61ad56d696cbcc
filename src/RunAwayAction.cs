/*
 * Moves the controller straight away from the Target by negating the unit direction toward it. A
 * Target on +x sends the controller toward -x.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "PluggableAI/Actions/RunAway")]
public class RunAwayAction : AIAction
{
	[Range(0,5)]
	public float SpeedDeceleration;

	private Vector3 m_TargetPosition;

	public override void Act(StateController m_Controller)
	{
		Chase(m_Controller);
	}

	public void Chase(StateController m_Controller)
	{
		m_TargetPosition = m_Controller.Target.position;

		m_Controller.MoveInDirection(-(m_TargetPosition - m_Controller.transform.position).normalized,SpeedDeceleration);
	}

}
