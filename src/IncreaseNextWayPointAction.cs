/*
 * Advances NextWayPoint with wraparound, so with three waypoints 2 becomes 0. WayPoints must not
 * be empty, since an int modulo by zero throws.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "PluggableAI/Actions/IncreaseNextWayPoint")]
public class IncreaseNextWayPointAction : AIAction
{
	public override void Act(StateController m_Controller)
	{
		IncreaseNextWayPoint(m_Controller);
	}

	public void IncreaseNextWayPoint(StateController m_Controller)
	{
		m_Controller.NextWayPoint = (m_Controller.NextWayPoint + 1) % m_Controller.WayPoints.Count;
	}
}
