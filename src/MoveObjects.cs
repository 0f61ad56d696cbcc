using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Moves this object between two points, either absolute world positions or an offset from where
/// the object is when a move starts.
/// </summary>
public class MoveObjects : MonoBehaviour
{
    /// <summary>
    /// Check if the final position is relative or not instead absolute.
    /// </summary>
    public bool UseRelativePosition = false;
    /// <summary>
    /// First Point of reference.
    /// </summary>
    [SerializeField]
    Vector3 m_Begin;
    public Vector3 Begin
    {
        get
        {
            return m_Begin;
        }

        set
        {
            m_Begin = value;
        }
    }
    /// <summary>
    /// Last Point of reference.
    /// </summary>
    public Vector3 m_End;
    public Vector3 End
    {
        get
        {
            return m_End;
        }

        set
        {
            m_End = value;
        }
    }
    /// <summary>
    /// Wait time for the event to start.
    /// </summary>
    public float StartEventDelay;
    /// <summary>
    /// Wait time for the event to end.
    /// </summary>
    public float EndEventDelay;
    /// <summary>
    /// Pass events and move without calling attached events.
    /// </summary>
    public bool SkipEvents;
    public bool SetSkipEvents
    {
        set
        {
            SkipEvents = value;
        }
    }
    /// <summary>
    /// Events when start and ending moving.
    /// </summary>
    public UnityEvent StartMovingEvent;
    public UnityEvent EndMovingEvent;

    //Starting position reference.
    Vector3 m_StartingPosition;
    //Values to save relative position reference.
    Vector3 m_RelativeFinalPosition, m_RelativeStartPosition;

    void Start()
    {
        // Captured once in Start, so ResetPosition and Teleport in relative mode use the position
        // the object had at scene start, not where it was last moved from.
        m_StartingPosition = transform.position;
    }

    /// <summary>
    /// Set the initial position.
    /// </summary>
    /// <param name="start"></param>
    public void SetStart(Transform start)
    {
        m_Begin = start.position;
    }

    /// <summary>
    /// Set the objective to move the objects.
    /// </summary>
    /// <param name="target"></param>
    public void SetEnd(Transform target)
    {
        m_End = target.position;
    }
    /// <summary>
    /// Move the object with the speed given.
    /// </summary>
    /// <param name="speed"></param>
    public void SimpleMove(float speed)
    {
        Move(m_Begin, m_End, speed);
    }

    /// <summary>
    /// Set start and end position and the speed to move the object for this method.
    /// </summary>
    /// <param name="from"></param>
    /// <param name="to"></param>
    /// <param name="speed"></param>
    public void Move(Vector3 from, Vector3 to, float speed)
    {
        // Each call starts an independent coroutine; overlapping calls are not stopped and will
        // push the object along both paths at once.
        StartCoroutine(MoveCR(from, to, speed));
    }
    /// <summary>
    /// Move the object instantly to the end position.
    /// </summary>
    public void Teleport()
    {
        if (!SkipEvents)
        {
            StartMovingEvent.Invoke();
        }

        if (UseRelativePosition)
        {
            // In relative mode m_End is an offset, e.g. start (2,0,0) plus End (0,5,0) lands at
            // (2,5,0); m_Begin is ignored.
            transform.position =  m_StartingPosition + m_End;
        }
        else
        {
            transform.position = m_End;
        }
        if (!SkipEvents)
        {
            EndMovingEvent.Invoke();
        }
    }
    /// <summary>
    /// Coroutine to give the speed of the new object position.
    /// </summary>
    /// <param name="from"></param>
    /// <param name="to"></param>
    /// <param name="speed"></param>
    /// <returns></returns>
    IEnumerator MoveCR(Vector3 from, Vector3 to, float speed)
    {
        
        if (UseRelativePosition)
        {
            // Relative mode starts from the current position, so the from argument is not used and
            // repeated moves keep stepping by the same offset.
            m_RelativeStartPosition = transform.position;
            m_RelativeFinalPosition = transform.position + to;
        }
        else
        {
            // Absolute mode snaps to the start point before the delay, so the object waits at from
            // rather than where it was.
            transform.position = from;
        }
        yield return new WaitForSeconds(StartEventDelay);
        if (!SkipEvents)
        {
            StartMovingEvent.Invoke();
        }
        if (UseRelativePosition)
        {
            // The loop stops once within 1 unit, so the object never lands exactly on the target
            // and can stop up to 1 unit short.
            while (Vector3.Distance(transform.position, m_RelativeFinalPosition) > 1.0f)
            {
                // Step per frame is speed * 50 * deltaTime; at speed 1 and 60 fps that is about
                // 0.83 units, under the 1-unit stop radius. The step is capped at the remaining
                // distance so the object does not pass the target.
                transform.position += Vector3.ClampMagnitude((m_RelativeFinalPosition - m_RelativeStartPosition).normalized * Time.deltaTime * speed * 50f, Vector3.Distance(transform.position, m_RelativeFinalPosition));
                yield return null;
            }
        }
        else
        {
            while (Vector3.Distance(transform.position, to) > 1.0f)
            {
                // Direction comes from from-to-to, not from the current position, so if from
                // equals to the direction is zero and the loop never ends unless the object
                // already starts within 1 unit.
                transform.position += Vector3.ClampMagnitude((to - from).normalized * Time.deltaTime * speed * 50f, Vector3.Distance(transform.position, to));
                yield return null;
            }
        }

        yield return new WaitForSeconds(EndEventDelay);
        if (!SkipEvents)
        {
            EndMovingEvent.Invoke();
        }
    }

    /// <summary>
    /// Invert the position values.
    /// </summary>
    public void SwitchBeginEnd()
    {
        // Swapping lets the same component move back along the same path with SimpleMove.
        Vector3 m_temp = m_Begin;
        m_Begin = m_End;
        m_End = m_temp;
    }
    /// <summary>
    /// Reset the position of the object.
    /// </summary>
    public void ResetPosition()
    {
        // Restores the Start position; no events are raised.
        transform.position = m_StartingPosition;
    }

    /// <summary>
    /// see the relative (only visible on the transform of the object) and absolute positions (global visualization)
    /// </summary>
    private void OnDrawGizmos()
    {
        // Red marks the start and blue the end; in relative mode both follow the object's current
        // position in the editor.
        if (UseRelativePosition)
        {
            Gizmos.color = Color.red;
            Gizmos.DrawLine(transform.position + Vector3.right, transform.position + Vector3.left);
            Gizmos.DrawLine(transform.position+ Vector3.up, transform.position + Vector3.down);
            Gizmos.DrawLine(transform.position + Vector3.forward, transform.position + Vector3.back);
            Vector3 relativeEnd = transform.position + m_End;
            Gizmos.color = Color.blue;
            Gizmos.DrawLine(relativeEnd + Vector3.right, relativeEnd + Vector3.left);
            Gizmos.DrawLine(relativeEnd + Vector3.up, relativeEnd + Vector3.down);
            Gizmos.DrawLine(relativeEnd + Vector3.forward, relativeEnd + Vector3.back);
        }
        else
        {
            Gizmos.color = Color.red;
            Gizmos.DrawLine(m_Begin + Vector3.right, m_Begin + Vector3.left);
            Gizmos.DrawLine(m_Begin+ Vector3.up, m_Begin + Vector3.down);
            Gizmos.DrawLine(m_Begin + Vector3.forward, m_Begin + Vector3.back);
            Gizmos.color = Color.blue;
            Gizmos.DrawLine(m_End + Vector3.right, m_End + Vector3.left);
            Gizmos.DrawLine(m_End + Vector3.up, m_End + Vector3.down);
            Gizmos.DrawLine(m_End + Vector3.forward, m_End + Vector3.back);
        }
    }
}
