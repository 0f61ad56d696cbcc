/*
 * True once the controller is heading for the final waypoint and is within MinDistanceFromArrival
 * of it.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "PluggableAI/Decisions/LastWayPointReached")]
public class LastWayPointReachedDecision : Decision
{
    public float MinDistanceFromArrival = 1.5f;

    public override bool Decide(StateController m_Controller)
    {
        return LastWayPointReached(m_Controller);
    }

    private bool LastWayPointReached(StateController m_Controller)
    {

        // With 4 waypoints, NextWayPoint 3 qualifies, and the distance is then measured to
        // WayPoints[3].
        if (m_Controller.NextWayPoint >= m_Controller.WayPoints.Count - 1)
        {
            if (Vector3.Distance(m_Controller.transform.position, m_Controller.WayPoints[m_Controller.NextWayPoint].position) <= MinDistanceFromArrival)
            {

                return true;

            }
        }

        return false;

    }

}
