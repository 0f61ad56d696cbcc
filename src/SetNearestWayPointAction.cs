/*
 * Points NextWayPoint at the closest waypoint, found by a linear scan over WayPoints.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "PluggableAI/Actions/SetNearestWayPoint")]
public class SetNearestWayPointAction : AIAction
{
	public override void Act(StateController m_Controller)
	{
		SetNearestWayPoint(m_Controller);
	}

	public void SetNearestWayPoint(StateController m_Controller)
	{
		int waypoint = 0;
		float minDistance = Mathf.Infinity;

		for (int i = 0; i < m_Controller.WayPoints.Count; i++)
		{
			float currentDistance = Vector3.Distance(m_Controller.transform.position, m_Controller.WayPoints[i].position);
			// The strict comparison keeps the earlier index on ties, and an empty list leaves the
			// index at 0.
			if (minDistance > currentDistance)
			{
				minDistance = currentDistance;
				waypoint = i;
			}
		}

		m_Controller.NextWayPoint = waypoint;
	}
}
