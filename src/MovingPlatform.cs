/*
 * Moves a platform along a list of waypoint transforms at a fixed speed, either looping back to
 * the first point or reversing at the ends. It carries one registered object along by adding the
 * platform's own per-frame movement to it. Awake places the platform on the first waypoint and
 * picks the next as its target; Update moves toward the target and asks for the next one on
 * arrival. StartMoving and StopMoving only gate Update, so the platform resumes from where it
 * stopped.
 */
using System.Collections.Generic;
using UnityEngine;

public class MovingPlatform : MonoBehaviour
{
    public bool AutoStart = true;

    public enum RepeatOrder { Repeat, ForthBack }

    public RepeatOrder Repeat;

    public List<Transform> PlatformPositions = new List<Transform>();

    public float Movespeed = 0.5f;

    private bool IsMoving;

    private int CurrentPositionIndex;

    private Transform CurrentTargetPosition;

    private Vector3 StartPosition;

    public enum CurrentOrder { Forth, Back }

    private CurrentOrder CurrentDirectionOrder;

    private Transform PreviousPlayerParent;

    private Vector3 LastPosition;

    private GameObject ObjectToMove;

    public void StartMoving()
    {
        IsMoving = true;
    }

    public void StopMoving()
    {
        IsMoving = false;
    }


    private void Awake()
    {
        if (PlatformPositions.Count > 0)
        {
            // Snapping to the first waypoint makes index 0 match the actual position before the
            // first target is chosen.
            transform.position = PlatformPositions[0].position;
            GetNextTargetPosition();
        }

        IsMoving = AutoStart;
    }

    void Update ()
    {
        if (IsMoving && CurrentTargetPosition != null)
        {
            if (transform.position != CurrentTargetPosition.position)
            {
                LastPosition = transform.position;

                // MoveTowards never overshoots, so the position eventually equals the target
                // exactly and the else branch picks the next one; Movespeed is in world units per
                // second.
                transform.position = Vector3.MoveTowards(transform.position, CurrentTargetPosition.position, Time.deltaTime * Movespeed);
                if (ObjectToMove != null)
                {
                    Vector3 distanceMoved2 = transform.position - LastPosition;
                    // The carried object gets the platform's delta, not its position, so it keeps
                    // its offset on the platform.
                    ObjectToMove.transform.position += distanceMoved2;
                }
            }
            else
            {
                GetNextTargetPosition();
            }
        }
    }

    private void GetNextTargetPosition()
    {
        if(PlatformPositions.Count > 0)
        {
            // With three waypoints, ForthBack visits 0, 1, 2, 1, 0, 1 and so on, while Repeat
            // visits 0, 1, 2, 0, 1; the direction only turns to Back in ForthBack mode.
            if (CurrentDirectionOrder == CurrentOrder.Forth)
            {
                if (CurrentPositionIndex == PlatformPositions.Count - 1 && Repeat == RepeatOrder.ForthBack)
                {
                    CurrentDirectionOrder = CurrentOrder.Back;
                    CurrentPositionIndex -= 1;
                }
                else if (CurrentPositionIndex == PlatformPositions.Count - 1 && Repeat == RepeatOrder.Repeat)
                {
                    CurrentPositionIndex = 0;
                }
                else
                {
                    CurrentPositionIndex += 1;
                }
            }
            else if (CurrentDirectionOrder == CurrentOrder.Back)
            {
                if (CurrentPositionIndex <= 0 && Repeat == RepeatOrder.ForthBack)
                {
                    CurrentDirectionOrder = CurrentOrder.Forth;
                    CurrentPositionIndex += 1;
                }
                else if (CurrentPositionIndex <= 0 && Repeat == RepeatOrder.Repeat)
                {
                    CurrentPositionIndex = PlatformPositions.Count - 1;
                }
                else
                {
                    CurrentPositionIndex -= 1;
                }
            }

            StartPosition = transform.position;

            CurrentTargetPosition = PlatformPositions[CurrentPositionIndex];
        }
        
    }

    public void ParentObject(GameObject target)
    {
        // This only stores the object for Update to carry; its parent is not changed.
        ObjectToMove = target;
    }

    public void UnparentObject(GameObject target)
    {
        ObjectToMove = null;
        target.transform.SetParent(PreviousPlayerParent);
    }

    private void OnDrawGizmos()
    {
        for (int i = 0; i < PlatformPositions.Count; i++)
        {
            if(PlatformPositions.Count > 0)
            {
                if (i + 1 < PlatformPositions.Count)
                {
                    Gizmos.DrawLine(PlatformPositions[i].position, PlatformPositions[i + 1].position);
                }
                else if(Repeat == RepeatOrder.Repeat)
                {
                    Gizmos.DrawLine(PlatformPositions[i].position, PlatformPositions[0].position);
                }
            }
        }
    }
}
