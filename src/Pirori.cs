/*
 * Walks a character back and forth between two points along the world x axis. Each physics step
 * checks for arrival at the end point; on arrival it swaps the ends, picks a turn to face -x or +x
 * and starts a 2-second idle. Once the idle ends, Turn rotates toward the new heading, and the
 * character moves forward only after the turn completes. The Walk animator flag follows the idle
 * state.
 */
using UnityEngine;

public class Pirori : MonoBehaviour
{
    public Transform StartTransform;
    public Transform EndTransform;
    private Vector3 startPosition;
    private Vector3 endPosition;
    private Vector3 appoggio;
    private Animator anim;

    float IdleTimer;

    bool GoToIdle;
    bool TurnLeft;
    bool TurnRight;
    [SerializeField] float Speed = 2f;

    void Start()
    {
        // The end points are copied once, so moving the marker transforms later does not change
        // the route.
        startPosition = StartTransform.position;
        endPosition = EndTransform.position;
        anim = GetComponent<Animator>();
    }

    private void FixedUpdate()
    {
        // Only x is compared, within 0.2 units. Example: with start x = 0 and end x = 10, at x =
        // 9.85 the ends swap; the new end, 0, is below 10, so TurnLeft is set.
        if (Mathf.Abs(transform.position.x - endPosition.x) <= 0.2f)
        {
            GoToIdle = true;

            appoggio = endPosition;
            endPosition = startPosition;
            startPosition = appoggio;

            if (endPosition.x < startPosition.x)
            {
                TurnLeft = true;
            }
            else
            {
                TurnRight = true;
            }

            // Idle start time. The idle lasts until more than 2 seconds of Time.time have passed.
            IdleTimer = Time.time;
        }

        if (GoToIdle)
        {
            anim.SetBool("Walk", false);
            if (Time.time - IdleTimer > 2f)
            {
                GoToIdle = false;
            }
        }
        else
        {
            anim.SetBool("Walk", true);

            if (!TurnRight && !TurnLeft)
            {
                // Inside FixedUpdate, Time.deltaTime returns the fixed timestep, so Speed is in
                // units per second.
                transform.position += transform.forward * Speed * Time.deltaTime;
            }

            // Turning starts only after the idle ends, with Walk already set.
            Turn();
        }
    }

    private void Turn()
    {
        if (TurnLeft)
        {
            // Quaternion comparison with Unity's tolerance; RotateTowards lands on the target
            // rotation once the remaining step is smaller than 700 degrees per second.
            if (transform.rotation != Quaternion.Euler(0, 270, 0))
            {
                // Yaw 270 faces -x. At a fixed step of 0.02 s each call turns 14 degrees, so a
                // half turn takes about 13 steps.
                transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.Euler(0, 270, 0), 700 * Time.deltaTime);
            }
            else
            {
                TurnLeft = false;
            }
        }

        if (TurnRight)
        {
            // Yaw 90 faces +x.
            if (transform.rotation != Quaternion.Euler(0, 90, 0))
            {
                transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.Euler(0, 90, 0), 700 * Time.deltaTime);
            }
            else
            {
                TurnRight = false;
            }
        }
    }
}
