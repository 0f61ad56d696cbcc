/*
 * Steers toward the current waypoint until within MinDistanceFromArrival, then stops moving. It
 * never changes NextWayPoint; advancing is left to actions such as IncreaseNextWayPointAction.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "PluggableAI/Actions/MoveToNextWayPoint")]
public class MoveToNextWayPointAction : AIAction
{
	public float MinDistanceFromArrival = 1.5f;

	public override void Act(StateController m_Controller)
	{
		Patrol(m_Controller);
	}

	public void Patrol(StateController m_Controller)
	{
		if (Vector3.Distance(m_Controller.transform.position, m_Controller.WayPoints[m_Controller.NextWayPoint].position) >= MinDistanceFromArrival)
		{
			m_Controller.MoveInDirection((m_Controller.WayPoints[m_Controller.NextWayPoint].position - m_Controller.transform.position).normalized, 0);
		}
	}
}
