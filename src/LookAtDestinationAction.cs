/*
 * Turns the controller a limited angle per frame toward the current waypoint,
 * WayPoints[NextWayPoint], using a step of RotationSpeed times deltaTime.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "PluggableAI/Actions/LookAtDestination")]
public class LookAtDestinationAction : AIAction
{
	public override void Act(StateController m_Controller)
	{
		LookAt(m_Controller);
	}

	public void LookAt(StateController m_Controller)
	{
		// NextWayPoint can sit past the end of the list, as when MoveThroughAllWayPointsAction
		// finishes it. This guard keeps the index in range.
		if (m_Controller.NextWayPoint >= m_Controller.WayPoints.Count)
		{
			return;
		}
		Vector3 targetDir = m_Controller.WayPoints[m_Controller.NextWayPoint].position - m_Controller.transform.position;

		float step = m_Controller.MyEnemyStats.RotationSpeed * Time.deltaTime;

		Vector3 newDir = Vector3.RotateTowards(m_Controller.transform.forward, targetDir, step, 0.0f);
		Debug.DrawRay(m_Controller.transform.position, newDir, Color.red);

		m_Controller.transform.rotation = Quaternion.LookRotation(newDir);
	}
}
