/*
 * Plays a timed sequence of cameras, started from Start: each entry stays current for its LifeTime
 * while it is moved and rotated every frame in its chosen direction. Then the next entry's
 * OnCameraChange fires, its camera is turned on and the current one is turned off. The final
 * camera is left active when the coroutine ends.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.Events;

public class LastSceneCamera : MonoBehaviour
{
    /// <summary>
    /// Used for both motion and rotation. Motion follows the camera's own up, right and forward
    /// vectors, while rotation turns about local y for Up and Down, x for Left and Right, and z for
    /// Front and Back.
    /// </summary>
    public enum Direction { Up, Left, Right, Down, Front, Back }
    [Serializable]
    public class RoomCamera
    {
        public GameObject Camera;
        /// <summary>
        /// Seconds this entry stays current, summed from Time.deltaTime, so it follows the time
        /// scale.
        /// </summary>
        public float LifeTime = 2;
        public Direction MoveDirection;
        /// <summary>
        /// Units per second; zero or less skips movement.
        /// </summary>
        public float MoveSpeed;
        public Direction RotationDirection;
        /// <summary>
        /// Degrees per second; zero or less skips rotation.
        /// </summary>
        public float RotationSpeed;
        /// <summary>
        /// Fired by the handoff just before this camera is turned on, so the first entry's event
        /// never fires.
        /// </summary>
        public UnityEvent OnCameraChange;
    }

    public RoomCamera[] Cameras;

    /// <summary>
    /// One instance reused for every frame's yield.
    /// </summary>
    WaitForEndOfFrame frameWait = new WaitForEndOfFrame();

    void Start()
    {
        StartCoroutine(CameraSequence());
    }

    IEnumerator CameraSequence()
    {
        for (int i = 0; i < Cameras.Length; i++)
        {
            float timeInCurrentCamera = 0;
            // A LifeTime of zero or less skips this loop. The first camera is then never turned
            // on, and a later one is switched off again right after its handoff.
            while (timeInCurrentCamera < Cameras[i].LifeTime)
            {
                Cameras[i].Camera.SetActive(true);
                if (Cameras[i].MoveSpeed > 0)
                {
                    switch (Cameras[i].MoveDirection)
                    {
                        case Direction.Up:
                            Cameras[i].Camera.transform.position += Cameras[i].Camera.transform.up * Cameras[i].MoveSpeed * Time.deltaTime;
                            break;
                        case Direction.Left:
                            Cameras[i].Camera.transform.position += -Cameras[i].Camera.transform.right * Cameras[i].MoveSpeed * Time.deltaTime;
                            break;
                        case Direction.Right:
                            Cameras[i].Camera.transform.position += Cameras[i].Camera.transform.right * Cameras[i].MoveSpeed * Time.deltaTime;
                            break;
                        case Direction.Down:
                            Cameras[i].Camera.transform.position += -Cameras[i].Camera.transform.up * Cameras[i].MoveSpeed * Time.deltaTime;
                            break;
                        case Direction.Front:
                            Cameras[i].Camera.transform.position += Cameras[i].Camera.transform.forward * Cameras[i].MoveSpeed * Time.deltaTime;
                            break;
                        case Direction.Back:
                            Cameras[i].Camera.transform.position += -Cameras[i].Camera.transform.forward * Cameras[i].MoveSpeed * Time.deltaTime;
                            break;
                    }
                }
                if (Cameras[i].RotationSpeed > 0)
                {
                    switch (Cameras[i].RotationDirection)
                    {
                        case Direction.Up:
                            Cameras[i].Camera.transform.Rotate(Vector3.up * Cameras[i].RotationSpeed * Time.deltaTime);
                            break;
                        case Direction.Left:
                            Cameras[i].Camera.transform.Rotate(-Vector3.right * Cameras[i].RotationSpeed * Time.deltaTime);
                            break;
                        case Direction.Right:
                            Cameras[i].Camera.transform.Rotate(Vector3.right * Cameras[i].RotationSpeed * Time.deltaTime);
                            break;
                        case Direction.Down:
                            Cameras[i].Camera.transform.Rotate(-Vector3.up * Cameras[i].RotationSpeed * Time.deltaTime);
                            break;
                        case Direction.Front:
                            Cameras[i].Camera.transform.Rotate(Vector3.forward * Cameras[i].RotationSpeed * Time.deltaTime);
                            break;
                        case Direction.Back:
                            Cameras[i].Camera.transform.Rotate(-Vector3.forward * Cameras[i].RotationSpeed * Time.deltaTime);
                            break;
                    }
                }
                // Time is added after the motion and the yield waits until end of frame, so a
                // LifeTime of 2 at 60 fps gives about 120 steps.
                timeInCurrentCamera += Time.deltaTime;
                yield return frameWait;
            }
            // Turns the next camera on before turning the current one off, within the same step.
            if (Cameras.Length > i + 1)
            {
                Cameras[i + 1].OnCameraChange.Invoke();
                Cameras[i + 1].Camera.SetActive(true);
                Cameras[i].Camera.SetActive(false);
            }
        }
    }
}
