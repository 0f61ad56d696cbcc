/*
 * Turns the controller toward the current waypoint by at most RotationSpeed times deltaTime per
 * frame. Quaternion.RotateTowards measures this limit in degrees.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "PluggableAI/Actions/LookInDirection")]
public class LookInDirectionAction : AIAction
{
	public override void Act(StateController m_Controller)
	{
		Look(m_Controller);
	}

	private void Look(StateController m_Controller)
	{
		if (m_Controller.NextWayPoint >= m_Controller.WayPoints.Count)
		{
			return;
		}
		Quaternion currentRotation = m_Controller.transform.rotation;

		// LookAt is used only to compute the goal rotation. The original rotation is restored
		// before stepping toward the goal, so the full snap is never kept.
		m_Controller.transform.LookAt(m_Controller.WayPoints[m_Controller.NextWayPoint]);
		Quaternion NewRotation = m_Controller.transform.rotation;

		m_Controller.transform.rotation = currentRotation;
		m_Controller.transform.rotation = Quaternion.RotateTowards(m_Controller.transform.rotation, NewRotation, m_Controller.MyEnemyStats.RotationSpeed * Time.deltaTime);
	}
}
