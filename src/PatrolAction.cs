/*
 * Loops over the waypoints without end. Each call steers toward the current one and, once within
 * MinDistanceFromArrival, advances with wraparound, so with three waypoints the order is 0, 1, 2,
 * 0.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "PluggableAI/Actions/Patrol")]
public class PatrolAction : AIAction
{
	public float MinDistanceFromArrival = 1.5f;

	public override void Act(StateController m_Controller)
	{
		Patrol(m_Controller);
	}

	public void Patrol(StateController m_Controller)
	{
		m_Controller.MoveInDirection((m_Controller.WayPoints[m_Controller.NextWayPoint].position - m_Controller.transform.position).normalized, 0);

		if (Vector3.Distance(m_Controller.transform.position, m_Controller.WayPoints[m_Controller.NextWayPoint].position) <= MinDistanceFromArrival)
		{
			m_Controller.NextWayPoint = (m_Controller.NextWayPoint + 1) % m_Controller.WayPoints.Count;
		}
	}
}
