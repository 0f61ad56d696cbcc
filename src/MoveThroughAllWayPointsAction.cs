/*
 * Walks the waypoint list once. It steers toward WayPoints[NextWayPoint] and, once within
 * MinDistanceFromArrival, advances the index without wrapping.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "PluggableAI/Actions/MoveThroughAllWayPoints")]
public class MoveThroughAllWayPointsAction : AIAction
{
	public float MinDistanceFromArrival = 1.5f;

	public override void Act(StateController m_Controller)
	{
		Patrol(m_Controller);
	}

	public void Patrol(StateController m_Controller)
	{
		// After the last waypoint the index equals Count, so every later call returns here and no
		// move is made.
		if (m_Controller.NextWayPoint >= m_Controller.WayPoints.Count)
		{
			return;
		}
		m_Controller.MoveInDirection((m_Controller.WayPoints[m_Controller.NextWayPoint].position - m_Controller.transform.position).normalized, 0);

		if (Vector3.Distance(m_Controller.transform.position, m_Controller.WayPoints[m_Controller.NextWayPoint].position) <= MinDistanceFromArrival)
		{
			m_Controller.NextWayPoint++;
		}		
	}
}
