/*
 * Drives the orbit of a CameraFollow3D. Rotate records the camera's current angle and starts a
 * coroutine. Once player movement is allowed, the coroutine sets the orbit axis and lerps the
 * angle toward targetAngle. RevertRotation stops it and, if movement isn't disabled, restores the
 * recorded angle with the axis negated.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Enable/disable a rotation that the camera can do throught a trigger.
/// </summary>
public class CameraRotater : MonoBehaviour
{
    public CameraFollow3D targetCamera;
    public Vector3 rotateAroundAxis = new Vector3(0,0,0);
    /// <summary>
    /// Can't rotate faster than the camera movement speed.
    /// </summary>
    [Tooltip("Can't rotate faster than the camera movement speed.")]
    public float rotationSpeed = 1;
    public float targetAngle;

    private bool rotating;
    private float originCameraAngle;

    public void Rotate()
    {
        // The rotating flag keeps repeated calls from stacking coroutines or overwriting the saved
        // origin angle while a rotation runs.
        if(!rotating)
        {
            rotating = true;
            originCameraAngle = targetCamera.rotateAroundAngle;
            StartCoroutine(Rot());
        }
    }

    public void RevertRotation()
    {
        StopAllCoroutines();
        rotating = false;
        if(!PlayerBehaviour.PlayerBehaviourInstance.DisableMovements)
        {
            targetCamera.rotateAroundAxis = rotateAroundAxis * -1;
            targetCamera.rotateAroundAngle = originCameraAngle;
        }
    }

    public void SetTargetCamera(CameraFollow3D targetCamera)
    {
        this.targetCamera = targetCamera;
    }

    IEnumerator Rot()
    {
        while(PlayerBehaviour.PlayerBehaviourInstance.DisableMovements) //Wait until the player can move.
        {
            yield return null;
        }
        targetCamera.rotateAroundAxis = rotateAroundAxis;
        float startAngle = targetCamera.rotateAroundAngle;
        float progress = 0;
        // progress grows by deltaTime times rotationSpeed each frame, so at speed 1 the lerp spans
        // about one second, and at speed 2 about half a second.
        while(progress < 1)
        {
            float newAngle = Mathf.Lerp(startAngle, targetAngle, progress);
            targetCamera.rotateAroundAngle = newAngle;
            progress += Time.deltaTime * rotationSpeed;
            yield return null;
        }
        rotating = false;
    }

    private void OnDrawGizmos() {

    }
}
