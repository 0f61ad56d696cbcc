/*
 * True when the controller is within MinDistanceFromArrival of WayPoints[NextWayPoint]; with the
 * default of 1.5, a distance of 1.2 passes and 2 does not.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "PluggableAI/Decisions/NextWayPointReached")]
public class NextWayPointReachedDecision : Decision
{
    public float MinDistanceFromArrival = 1.5f;

    public override bool Decide(StateController m_Controller)
    {
        return NextWayPointReached(m_Controller);
    }

    private bool NextWayPointReached(StateController m_Controller)
    {

        if (Vector3.Distance(m_Controller.transform.position, m_Controller.WayPoints[m_Controller.NextWayPoint].position) <= MinDistanceFromArrival)
        {

            return true;

        }


        return false;

    }

}
