/*
 * Aims the camera and orbits the shared goal point. RotateAround stores a center, axis and angle,
 * and RotationAround applies them to the goal point on every call until ResetRotateAround or Clear
 * turns the orbit off. When LookAtTarget is on, Rotate aims the camera at Target plus LookOffset,
 * turning gradually if SoftRotation is set and snapping otherwise. LegoCamera calls RotationAround
 * before movement and Rotate after it.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "NewLegoCameraRotation", menuName = "LegoCamera/Rotation")]
public class LegoCameraRotation : ScriptableObject
{
    [Header("Initial setup")]
    public bool SoftRotation;
    public float RotationSpeed;
    public bool LookAtTarget;
    [HideInInspector]
    public Transform Target;
    public Vector3 LookOffset;
    public bool LockX;
    public bool LockY;
    public bool LockZ;

    Quaternion StartRotation;
    Quaternion TargetRotation;

    bool RotateCameraAround;
    float RotateAroundProgress;

    Transform CameraTargetPositionObject;
    Transform CameraTransform;

    Vector3 RotateAroundAxis;
    Vector3 RotateAroundPosition;
    float RotateAroundAngle;
    public void Clear()
    {
        StartRotation = new Quaternion();
        TargetRotation = new Quaternion();
        RotateCameraAround = false;
        RotateAroundProgress = 0;
        CameraTargetPositionObject = null;
        CameraTransform = null;
        Target = null;
        RotateAroundAxis = new Vector3();
        RotateAroundPosition = new Vector3();
        RotateAroundAngle = 0;
    }

    public void SetCameraTransform(Transform cameraTransform, Transform cameraTargetPositionObject)
    {
        CameraTransform = cameraTransform;
        CameraTargetPositionObject = cameraTargetPositionObject;
    }

    public void RotationAround()
    {
        if (RotateCameraAround)
        { 
            // The angle is applied per call and is not scaled by deltaTime. With Follow on,
            // movement first rewrites the unlocked goal coordinates, so the net result is a fixed
            // turn of RotateAroundAngle. With Follow off the turns accumulate; for example, 2
            // degrees a frame is 120 degrees a second at 60 fps.
            CameraTargetPositionObject.RotateAround(RotateAroundPosition, RotateAroundAxis, RotateAroundAngle);

            //This resets the rotation of the camera target so the camera will always be forward facing
            CameraTargetPositionObject.rotation = new Quaternion();
        }
    }

    public void Rotate()
    {
        if (SoftRotation)
        {
            if (LookAtTarget)
            {
                Vector3 currentDirection = new Vector3(LockX ? CameraTransform.transform.position.x : Target.position.x + LookOffset.x,
                                                        LockY ? CameraTransform.transform.position.y : Target.position.y + LookOffset.y,
                                                       LockZ ? CameraTransform.transform.position.z : Target.position.z + LookOffset.z);
                Vector3 targetDirectionWithOffset = currentDirection;
                Vector3 _dir = targetDirectionWithOffset - CameraTransform.transform.position;
                // currentDirection honours the axis locks. The blend factor is 1.5 × deltaTime per
                // frame, so at 60 fps about 2.5% of the remaining turn is applied.
                CameraTransform.transform.rotation = Quaternion.Slerp(CameraTransform.transform.rotation, Quaternion.LookRotation(_dir), 0.5f * (Time.deltaTime * 3f));
            }
        }
        else
        {
            if (LookAtTarget)
            {
                // Each locked axis takes the camera's own coordinate, so the view has no component
                // along it. For example, camera (0,5,-10), target (0,0,0) and LockY give the point
                // (0,5,0) and a level view. Target must be set while LookAtTarget is true.
                Vector3 currentDirection = new Vector3(LockX ? CameraTransform.transform.position.x : Target.position.x + LookOffset.x, 
                                                       LockY ? CameraTransform.transform.position.y : Target.position.y + LookOffset.y,
                                                       LockZ ? CameraTransform.transform.position.z : Target.position.z + LookOffset.z);
                CameraTransform.transform.LookAt(currentDirection);
            }
        }
    }

    public void RotateAround(Vector3 center, Vector3 rotateAroundAxis, float angle)
    {
        RotateCameraAround = true;
        RotateAroundPosition = center;
        RotateAroundAngle = angle;
        RotateAroundAxis = rotateAroundAxis;
    }

    /// <summary>
    /// This only stops further orbiting; the goal point stays where the orbit left it.
    /// </summary>
    public void ResetRotateAround()
    {
        RotateCameraAround = false;
    }
}
