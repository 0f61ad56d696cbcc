/*
 * Heads for the current waypoint through a path point supplied by the controller's
 * GetNextNavMeshWayPoint. It moves toward that point and turns a limited angle per frame to face
 * it. Both stop once the controller is within MinDistanceFromArrival of the waypoint itself.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "PluggableAI/Actions/MoveToNextWayPointWithNavMesh")]
public class MoveToNextWayPointWithNavMeshAction : AIAction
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
            // The arrival test uses the waypoint, but the movement and the turn aim at the
            // returned path point.
            Vector3 nextWpPosition = m_Controller.GetNextNavMeshWayPoint(m_Controller.WayPoints[m_Controller.NextWayPoint].position, true);
            m_Controller.MoveInDirection((nextWpPosition - m_Controller.transform.position).normalized, 0);

            Vector3 targetDir = nextWpPosition - m_Controller.transform.position;
            // Vector3.RotateTowards reads this step as radians per call.
            float step = m_Controller.MyEnemyStats.RotationSpeed * Time.deltaTime;
            Vector3 newDir = Vector3.RotateTowards(m_Controller.transform.forward, targetDir, step, 0.0f);
            // Vertical component dropped, so the turn stays level.
            newDir.y = 0f;
            Debug.DrawRay(m_Controller.transform.position, newDir, Color.red);
            m_Controller.transform.rotation = Quaternion.LookRotation(newDir);

        }
	}
}
