/*
 * Advances NextWayPoint by one but holds it at the last index. With three waypoints it goes 0, 1,
 * 2 and then stays at 2.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "PluggableAI/Actions/IncreaseNextWayNoLoopPoint")]
public class IncreaseNextWayNoLoopPointAction : AIAction
{
	public override void Act(StateController m_Controller)
	{
		IncreaseNextWayPoint(m_Controller);
	}

	public void IncreaseNextWayPoint(StateController m_Controller)
	{
		if (m_Controller.NextWayPoint != m_Controller.WayPoints.Count - 1)
		{
			m_Controller.NextWayPoint++;
		}

	}
}
