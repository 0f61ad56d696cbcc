/*
 * Spins its object and fires UnityEvents as accumulated rotation passes set angles. When OnUpdate
 * is on, Update turns each enabled axis at its speed per second and feeds the same per-frame step
 * into that axis' RotationEvents list, where each entry counts degrees on its own. Coroutine
 * methods rotate either for a set time or until an Euler angle is reached, firing start, middle
 * and end events with configurable delays. Public helpers activate, deactivate or reset entries
 * one at a time or per axis, so inspector events can drive them.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using TriggerSystem;
public class RotateObject : MonoBehaviour
{
    /// <summary>
    /// When false, Update neither rotates nor advances the event lists; the coroutine methods still
    /// run.
    /// </summary>
    public bool OnUpdate = true;
    public bool rotateX;
    public bool rotateY;
    public bool rotateZ;
    public float rotateSpeedX;
    public float rotateSpeedY;
    public float rotateSpeedZ;
    
    /// <summary>
    /// Only the RotateOverX/Y/ZRotation coroutines wait this long before StartRotatingEvent;
    /// RotateOverTime fires it at once.
    /// </summary>
    public float StartEventDelay;
    public UnityEvent StartRotatingEvent;
    /// <summary>
    /// Euler thresholds: MidRotatingEvent fires once per coroutine run, on the first frame the
    /// angle exceeds the matching value.
    /// </summary>
    public float MidleEventAtX;
    public float MidleEventAtY;
    public float MidleEventAtZ;
    public UnityEvent MidRotatingEvent;
    /// <summary>
    /// These lists are advanced only inside the matching RotateOver…Rotation coroutine, and only
    /// while the matching rotate flag is on, even though that coroutine rotates regardless of the
    /// flag.
    /// </summary>
    public List<RotationEvents> middleEventAtX;
    public List<RotationEvents> middleEventAtY;
    public List<RotationEvents> middleEventAtZ;
    public float EndEventDelay;
    public UnityEvent EndRotatingEvent;

    [Space, Header("X-Rotation events")]
    public List<RotationEvents> xRotationEvents;
    [Space, Header("Y-Rotation events")]
    public List<RotationEvents> yRotationEvents;
    [Space, Header("Z-Rotation events")]
    public List<RotationEvents> zRotationEvents;

    private float m_StartingYRotation;
    private void Start()
    {
        m_StartingYRotation = transform.eulerAngles.y;
    }

    private void Update()
    {
        if (!OnUpdate) { return; }

        //X Events
        for (int i = 0; i < xRotationEvents.Count; i++)
        {
            // The step is speed times deltaTime; for example, 90 degrees per second at 60 fps
            // feeds 1.5 per frame, and a disabled axis feeds 0. A negative speed makes the
            // counters fall, so a positive eventAngle and the 360 wrap are never reached.
            xRotationEvents[i].Update(rotateX ? rotateSpeedX * Time.deltaTime : 0);
        }
        //Y Events
        for (int i = 0; i < yRotationEvents.Count; i++)
        {
            yRotationEvents[i].Update(rotateY ? rotateSpeedY * Time.deltaTime : 0);
        }
        //Z Events
        for (int i = 0; i < zRotationEvents.Count; i++)
        {
            zRotationEvents[i].Update(rotateZ ? rotateSpeedZ * Time.deltaTime : 0);
        }

        // The lists are advanced before the transform turns, using the same step; Rotate works in
        // local space by default.
        transform.Rotate( rotateX ? rotateSpeedX * Time.deltaTime : 0,
                          rotateY ? rotateSpeedY * Time.deltaTime : 0,
                          rotateZ ? rotateSpeedZ * Time.deltaTime : 0);
    }

    public void ActivateAllEvents()
    {
        //X
        for (int i = 0; i < xRotationEvents.Count; i++)
        {
            xRotationEvents[i].Activate();
        }
        //Y
        for (int i = 0; i < yRotationEvents.Count; i++)
        {
            yRotationEvents[i].Activate();
        }
        //Z
        for (int i = 0; i < zRotationEvents.Count; i++)
        {
            zRotationEvents[i].Activate();
        }
    }

    public void DeactivateAllEvents()
    {
        //X
        for (int i = 0; i < xRotationEvents.Count; i++)
        {
            xRotationEvents[i].Deactivate();
        }
        //Y
        for (int i = 0; i < yRotationEvents.Count; i++)
        {
            yRotationEvents[i].Deactivate();
        }
        //Z
        for (int i = 0; i < zRotationEvents.Count; i++)
        {
            zRotationEvents[i].Deactivate();
        }
    }

    /// <summary>
    /// Reset zeroes the counters and re-arms the events, but leaves each entry's active flag alone.
    /// </summary>
    public void ResetAllEvents()
    {
        //X
        for (int i = 0; i < xRotationEvents.Count; i++)
        {
            xRotationEvents[i].Reset();
        }
        //Y
        for (int i = 0; i < yRotationEvents.Count; i++)
        {
            yRotationEvents[i].Reset();
        }
        //Z
        for (int i = 0; i < zRotationEvents.Count; i++)
        {
            zRotationEvents[i].Reset();
        }
    }

    #region X-Events
    /// <summary>
    /// X
    /// </summary>
    public void ActivateEventX(int index)
    {
        // Indexes at or past Count are ignored; negative indexes are not checked and make the
        // indexer throw.
        if(xRotationEvents.Count > index) { xRotationEvents[index].Activate(); }
    }
    /// <summary>
    /// X
    /// </summary>
    public void ActivateEventsX()
    {
        for (int i = 0; i < xRotationEvents.Count; i++)
        {
            xRotationEvents[i].Activate();
        }
    }
    public void DeactivateEventX(int index)
    {
        if (xRotationEvents.Count > index) { xRotationEvents[index].Deactivate(); }
    }
    /// <summary>
    /// X
    /// </summary>
    public void DeactivateEventsX()
    {
        for (int i = 0; i < xRotationEvents.Count; i++)
        {
            xRotationEvents[i].Deactivate();
        }
    }
    /// <summary>
    /// X
    /// </summary>
    public bool IsXEventActive(int index)
    {
        // Indexes at or past Count report false.
        if (xRotationEvents.Count > index) { return xRotationEvents[index].Active; }
        return false;
    }
    #endregion
    #region Y-Events
    public void ActivateEventY(int index)
    {
        if (yRotationEvents.Count > index) { yRotationEvents[index].Activate(); }
    }
    public void ActivateEventsY()
    {
        for (int i = 0; i < yRotationEvents.Count; i++)
        {
            yRotationEvents[i].Activate();
        }
    }
    public void DeactivateEventY(int index)
    {
        if (yRotationEvents.Count > index) { yRotationEvents[index].Deactivate(); }
    }
    public void DeactivateEventsY()
    {
        for (int i = 0; i < yRotationEvents.Count; i++)
        {
            yRotationEvents[i].Deactivate();
        }
    }
    public bool IsYEventActive(int index)
    {
        if (yRotationEvents.Count > index) { return yRotationEvents[index].Active; }
        return false;
    }
    #endregion
    #region Z-Events
    public void ActivateEventZ(int index)
    {
        if (zRotationEvents.Count > index) { zRotationEvents[index].Activate(); }
    }
    public void ActivateEventsZ()
    {
        for (int i = 0; i < zRotationEvents.Count; i++)
        {
            zRotationEvents[i].Activate();
        }
    }
    public void DeactivateEventZ(int index)
    {
        if (zRotationEvents.Count > index) { zRotationEvents[index].Deactivate(); }
    }
    public void DeactivateEventsZ()
    {
        for (int i = 0; i < zRotationEvents.Count; i++)
        {
            zRotationEvents[i].Deactivate();
        }
    }
    public bool IsZEventActive(int index)
    {
        if (zRotationEvents.Count > index) { return zRotationEvents[index].Active; }
        return false;
    }
    #endregion

    public void RotateOverTime(float time)
    {
        // Each call starts its own coroutine, so overlapping calls add their speeds; two runs at
        // 90 degrees per second turn 180 per second.
        StartCoroutine(RotateOverTimeCR(time));
    }
    IEnumerator RotateOverTimeCR(float time)
    {
        StartRotatingEvent.Invoke();
        float timer = Time.time; 
        // Every axis with a nonzero speed turns, ignoring the rotate flags, and the event lists
        // are not advanced. A time of 0 or less skips the loop, yet both events still fire.
        while (Time.time - timer < time)
        {
            transform.Rotate(rotateSpeedX != 0 ? rotateSpeedX * Time.deltaTime : 0,
                          rotateSpeedY != 0 ? rotateSpeedY * Time.deltaTime : 0,
                          rotateSpeedZ != 0 ? rotateSpeedZ * Time.deltaTime : 0);
            yield return null;
        }
        yield return new WaitForSeconds(EndEventDelay);
        EndRotatingEvent.Invoke();
    }

    public void RotateOverXRotation(float xValue)
    {
        StartCoroutine(RotateOverXRotationCR(xValue));
    }
    IEnumerator RotateOverXRotationCR(float xValue)
    {
        bool eventDone = false;
        yield return new WaitForSeconds(StartEventDelay);
        StartRotatingEvent.Invoke();
        // eulerAngles reads back in the 0 to 360 range, so this ends once x reaches xValue. An
        // angle that is already there skips rotation but still fires both events, and an xValue of
        // 360 or more is never met.
        while (transform.eulerAngles.x < xValue)
        {
            transform.Rotate(rotateSpeedX * Time.deltaTime, 0, 0);

            if (!eventDone)
            {
                // eventDone is local, so the mid event fires at most once per call.
                if (transform.eulerAngles.x > MidleEventAtX)
                {
                    MidRotatingEvent.Invoke();
                    eventDone = true;
                }
            }
            //X Events
            for (int i = 0; i < middleEventAtX.Count; i++)
            {
                middleEventAtX[i].Update(rotateX ? rotateSpeedX * Time.deltaTime : 0);
            }
            yield return null;
        }
        eventDone = false;
        yield return new WaitForSeconds(EndEventDelay);
        EndRotatingEvent.Invoke();
    }
    public void RotateOverYRotation(float yValue)
    {
        StartCoroutine(RotateOverYRotationCR(yValue));
    }
    IEnumerator RotateOverYRotationCR(float yValue)
    {
        bool eventDone = false;
        yield return new WaitForSeconds(StartEventDelay);
        StartRotatingEvent.Invoke();
        // Y wraps too: starting at 350 with a yValue of 90, 350 < 90 is false, so the loop is
        // skipped and only the start and end events fire.
        while (transform.eulerAngles.y < yValue)
        {
            transform.Rotate(0, rotateSpeedY * Time.deltaTime, 0);

            if (!eventDone)
            {
                if (transform.eulerAngles.y > MidleEventAtY)
                {
                    MidRotatingEvent.Invoke();
                    eventDone = true;
                }
            }

            for (int i = 0; i < middleEventAtY.Count; i++)
            {
                // This feeds the Y flag and the Y speed into the Y list, so Y events follow Y
                // settings.
                middleEventAtY[i].Update(rotateY ? rotateSpeedY * Time.deltaTime : 0);
            }
            yield return null;
        }
        eventDone = false;
        yield return new WaitForSeconds(EndEventDelay);
        EndRotatingEvent.Invoke();
    }
    public void RotateOverZRotation(float zValue)
    {
        StartCoroutine(RotateOverZRotationCR(zValue));
    }
    IEnumerator RotateOverZRotationCR(float zValue)
    {
        bool eventDone = false;
        yield return new WaitForSeconds(StartEventDelay);
        StartRotatingEvent.Invoke();
        while (transform.eulerAngles.z < zValue)
        {
            transform.Rotate(0, 0, rotateSpeedZ * Time.deltaTime);

            if (!eventDone)
            {
                if (transform.eulerAngles.z > MidleEventAtZ)
                {
                    MidRotatingEvent.Invoke();
                    eventDone = true;
                }
            }
            for (int i = 0; i < middleEventAtZ.Count; i++)
            {
                // Z events are likewise driven by the Z flag and the Z speed.
                middleEventAtZ[i].Update(rotateZ ? rotateSpeedZ * Time.deltaTime : 0);
            }

            yield return null;
        }
        eventDone = false;
        yield return new WaitForSeconds(EndEventDelay);
        EndRotatingEvent.Invoke();
    }
}
/// <summary>
/// RotationEvents counts the degrees fed to Update and fires its UnityEvent once when the total
/// reaches eventAngle while active. It then wraps to 0 at 360, so it can fire again on each full
/// turn; for example, eventAngle 90 fed 1.5 a frame fires around frame 60 and resets around frame
/// 240.
/// </summary>
[System.Serializable]
public class RotationEvents
{
    public float eventAngle;
    public UnityEvent events;
    private float rotation;
    public float Rotation { get { return rotation; } }

    private bool invokedEvents;
    public bool InvokedEvents { get { return invokedEvents; } }
    /// <summary>
    /// New entries start active, so their events fire without an Activate call.
    /// </summary>
    private bool active = true;
    public bool Active { get { return active; } }

    public void Activate()
    {
        active = true;
    }
    public void Deactivate()
    {
        active = false;
    }

    public void Update(float rotatedBy)
    {
        rotation += rotatedBy;

        // A deactivated entry still counts and wraps; if it is activated later in the same turn
        // after passing eventAngle, it fires on its next Update.
        if (!invokedEvents && active)
        {
            if (rotation >= eventAngle)
            {
                events.Invoke();
                invokedEvents = true;
            }
        }
        // The wrap comes after the check, so an eventAngle of 360 can still fire on the wrapping
        // call, while values above 360 never fire. Overshoot is dropped; for example, 360.9
        // becomes 0.
        if (rotation >= 360)
        {
            Reset();
        }

    }
    public void Reset()
    {
        rotation = 0;
        invokedEvents = false;
    }
}
