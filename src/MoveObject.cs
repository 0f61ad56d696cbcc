/*
 * Moves a transform each frame from a coroutine, either along a fixed direction or through a list
 * of waypoints. Move starts the loop only when the move flag is clear, and Stop clears that flag
 * so the loop ends on its next pass. In waypoint mode, each frame measures the distance to the
 * current waypoint and fires any matching WaypointEvents once. On arrival, ReachedWaypoint
 * restarts the loop with the next index and can turn the object toward it. currentWaypointIndex is
 * the shared state, and the loop stops once it reaches the waypoint count without looping.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using TriggerSystem;

public class MoveObject : MonoBehaviour
{
    public bool DebugMe = false;

    public Transform targetTransform;
    public Space relativeTo = Space.World;
    public float speed;
    /// <summary>
    /// Movement clamps this vector to length 1, so (0,0,0.5) moves at half speed and (0,0,3) at
    /// full speed.
    /// </summary>
    public Vector3 direction = new Vector3(0f, 0f, 0f);

    private bool move;

    public bool loopWaypoints;
    public bool onAllAxes = false;
    public bool useWaypoints = false;
    private int currentWaypointIndex = 0;
    public int startWaypointIndex = 0;

    public bool rotateTowardsWaypoints = true;

    public bool moveForward = true;

    [Tooltip("Speed for rotating towards the next waypoint.")]
    public float rotationSpeed = 120f;

    public float maxWayPointDistance = 2f;
    public List<Vector3> waypoints = new List<Vector3>();

    public EventTriggerSystem OnPathFinished;
    public List<WaypointEvents> WaypointEvents;

    public int CurrentWaypointIndex {
        get
        {
            return this.currentWaypointIndex;
        }
    }

    public int WaypointCount
    {
        get
        {
            return waypoints.Count;
        }
    }



    // Start is called before the first frame update
    void Start()
    {
        if (targetTransform == null)
        {
            targetTransform = transform;
        }

        // Start copies startWaypointIndex as stored, without the clamp that ApplyWaypoints applies
        // to the current index.
        currentWaypointIndex = startWaypointIndex;
    }


    #region Public Methods
    /// <summary>
    /// Enables the move bool and start move coroutine.
    /// Use Stop() to end the movement prematurely.
    /// </summary>
    public void Move()
    {
        if (!move)
        {
            move = true;
            StartCoroutine(MoveObjectRoutine());
        }
    }

    public void ApplyWaypoints (List<Vector3> waypoints, int startIndex)
    {
        this.waypoints = waypoints;

        this.startWaypointIndex = startIndex;
        // Clamps the index into the list: with 3 waypoints, a start of 5 becomes 2 and -1 becomes
        // 0. An empty list gives -1.
        this.currentWaypointIndex = startIndex < waypoints.Count ? (startIndex >= 0 ? startIndex : 0) : waypoints.Count - 1;
    }

    /// <summary>
    /// Rotates the object like it would know same rotation steps as well
    /// as the coroutine above, but it will happen in one frame only.
    /// </summary>
    public void RotateTowardsNextWaypointNow ()
    {
        transform.LookAt(waypoints[currentWaypointIndex]);
        // Keeps only the yaw, so the object does not tilt toward a waypoint above or below it.
        transform.localEulerAngles = new Vector3(0, transform.localEulerAngles.y, 0);
    }

    public void ResetWaypointIndex (int index = 0)
    {
        this.currentWaypointIndex = index;
    }

    public void SetToStartPoint(bool toLocalSpace)
    {
        if (!toLocalSpace)
        {
            transform.position = new Vector3(waypoints[0].x, transform.position.y, waypoints[0].z);
        }
        else
        {
            float yValue = transform.position.y;
            transform.position = transform.InverseTransformPoint(new Vector3(waypoints[0].x, waypoints[0].y, waypoints[0].z));
            transform.position = new Vector3(transform.position.x, yValue, transform.position.z);
        }
    }

    public void SetToWaypointPosition (int index)
    {
        // Only indices 1 to Count-1 move the object. Index 0 and out-of-range values leave it in
        // place, and the y position is always kept.
        if (index < waypoints.Count && index > 0)
        {
            transform.position = new Vector3(waypoints[index].x, transform.position.y, waypoints[index].z);
        }
    }

    public bool HasWaypointsLeft ()
    {
        if (this.currentWaypointIndex >= this.waypoints.Count)
        {
            return false;
        }

        return true;
    }

    public void ResetWaypointEvents ()
    {
        int eventCount = this.WaypointEvents.Count;

        for (int i = 0; i < eventCount; i++)
        {
            // Clearing Triggered lets each event fire again the next time its waypoint is
            // approached.
            this.WaypointEvents[i].Triggered = false;
        }
    }


    /// <summary>
    /// Stops the movement.
    /// </summary>
    public void Stop()
    {
        move = false;
    }
    #endregion

    #region Coroutines
    /// <summary>
    /// Moves the object on the set up orientation.
    /// </summary>
    IEnumerator MoveObjectRoutine()
    {
        while (move)
        {
            // The index passes the end only without looping, because ReachedWaypoint wraps it to 0
            // when loopWaypoints is set.
            if (useWaypoints && currentWaypointIndex >= waypoints.Count)
            {
                Stop();
                yield break;
            }

            if (!useWaypoints)
            {
                targetTransform.Translate(Vector3.ClampMagnitude(direction, 1f) * speed * Time.deltaTime, relativeTo);
                yield return null;
            }
            else
            {
                if (moveForward)
                {
                    // moveForward takes priority: the object moves along its own forward axis
                    // toward wherever it faces. It moves transform, not targetTransform.
                    transform.Translate(transform.forward * Time.deltaTime * speed, Space.World);
                }
                else if (onAllAxes)
                {
                    transform.position = Vector3.MoveTowards(transform.position, waypoints[currentWaypointIndex], Time.deltaTime * speed);
                }
                else
                {
                    targetTransform.Translate(Vector3.ClampMagnitude(direction, 1f) * speed * Time.deltaTime, relativeTo);
                }

                // This is the full 3D distance, height included, measured from transform, which
                // can differ from targetTransform when that points at another object.
                float distance = Vector3.Distance(transform.position, waypoints[currentWaypointIndex]);

                int waypointEventsCount = this.WaypointEvents.Count;
                if (waypointEventsCount > 0)
                {
                    for (int i = 0; i < waypointEventsCount; i++)
                    {
                        if (DebugMe)
                        {
                            Debug.Log("(" + gameObject.name + ") Is last WP: " + (this.WaypointEvents[i].OnLastWaypoint && !(this.currentWaypointIndex < waypoints.Count)) + " Current WP: " + this.currentWaypointIndex + " WP count: " + waypoints.Count +
                            " Distance: " + distance + " Trigger on distance: " + this.WaypointEvents[i].TriggerOnDistanceToWaypoint);
                        }

                        // An event matches its own WaypointIndex or, with OnLastWaypoint, any
                        // index from the last one on. WaypointEvents must not be null when
                        // waypoints are used.
                        if ((this.WaypointEvents[i].OnLastWaypoint && this.currentWaypointIndex >= waypoints.Count - 1) || (this.WaypointEvents[i].WaypointIndex == this.currentWaypointIndex))
                        {
                            if (distance <= this.WaypointEvents[i].TriggerOnDistanceToWaypoint)
                            {
                                if (DebugMe)
                                {
                                    Debug.Log("(MoveObject) Execute event");
                                }

                                // Triggered makes each event one-shot until ResetWaypointEvents
                                // clears it.
                                if (!this.WaypointEvents[i].Triggered)
                                {
                                    this.WaypointEvents[i].Events.ExecuteOnCall();
                                    this.WaypointEvents[i].Triggered = true;
                                }
                            }
                        }
                    }
                }

                // Arrival uses maxWayPointDistance, which is independent of each event's trigger
                // distance. An event whose distance is smaller than this can be skipped once the
                // index advances.
                if (currentWaypointIndex < waypoints.Count && distance < maxWayPointDistance)
                {
                    ReachedWaypoint();
                }

                yield return null;
            }
        }
    }
    #endregion

    #region Helper
    /// <summary>
    /// Finds the yaw that faces the waypoint at the object's own height by calling LookAt and then
    /// restoring the old rotation. It then turns toward that yaw by at most rotationSpeed degrees
    /// per second, so a 90 degree turn at 120 takes 0.75 seconds.
    /// </summary>
    IEnumerator RotateTowardsWaypoint()
    {
        if (currentWaypointIndex < waypoints.Count)
        {
            Quaternion originalRotation = transform.rotation;

            transform.LookAt(new Vector3(waypoints[currentWaypointIndex].x, transform.position.y, waypoints[currentWaypointIndex].z));
            Quaternion targetRotation = transform.rotation;

            transform.rotation = originalRotation;

            while (transform.rotation != targetRotation)
            {
                Quaternion newRotation = Quaternion.RotateTowards(transform.rotation, targetRotation, rotationSpeed * Time.deltaTime);

                transform.rotation = newRotation;

                yield return null;
            }
        }
    }

    /// <summary>
    /// This runs inside MoveObjectRoutine. StopAllCoroutines ends that loop and any running
    /// rotation at their next yield, and Move then starts a fresh loop because Stop has cleared the
    /// flag.
    /// </summary>
    void ReachedWaypoint()
    {
        Stop();
        StopAllCoroutines();

        // With loopWaypoints, direction flips on reaching waypoint 0 and again on wrapping past
        // the last one. For example, with 3 waypoints, reaching index 2 raises the index to 3,
        // which flips the direction and wraps to 0.
        if (useWaypoints && currentWaypointIndex == 0 && loopWaypoints)
        {
            direction = direction * -1f;
        }

        currentWaypointIndex += 1;

        if (useWaypoints && currentWaypointIndex >= waypoints.Count && loopWaypoints)
        {
            direction = direction * -1f;
            currentWaypointIndex = 0;
        }

        Move();

        if (rotateTowardsWaypoints)
        {
            StartCoroutine(RotateTowardsWaypoint());
        }
    }
    #endregion
}


/// <summary>
/// Per-waypoint hook: Events run once when the mover is within TriggerOnDistanceToWaypoint of the
/// matching waypoint, and Triggered records that they ran.
/// </summary>
[System.Serializable]
public class WaypointEvents
{
    public int WaypointIndex;
    public bool OnLastWaypoint;
    public float TriggerOnDistanceToWaypoint;

    public bool Triggered;

    public TriggerSystem.EventTriggerSystem Events = new TriggerSystem.EventTriggerSystem();
}
