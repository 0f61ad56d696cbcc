/*
 * Moves the camera onto a goal point and, while following, keeps that point at Target plus
 * LookOffset. LegoCamera supplies the camera, the goal point and Target, then each frame calls
 * CalculateTargetPosition before Move. Move runs whether or not Follow is set, so with Follow off
 * the camera still tracks the goal point wherever other logic puts it.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "NewLegoCameraMovement", menuName = "LegoCamera/Movement")]
public class LegoCameraMovement : ScriptableObject
{
    [Header("Initial setup")]
    public bool SoftMovemenet;
    public float SoftFollowSmoothTime = 0.3f;
    public float MaxSoftFollowSpeed = 10f;
    public bool Follow;

    [HideInInspector]
    public Transform Target;

    public Vector3 LookOffset;
    public bool LockX;
    public bool LockY;
    public bool LockZ;

    Transform CameraTargetPositionObject;
    Transform CameraTransform;
    Vector3 CurrentCameraVelocity;
    public void Clear()
    {
        CameraTargetPositionObject = null;
        CameraTransform = null;
        Target = null;
        CurrentCameraVelocity = new Vector3();
    }
    public void SetCameraTransform(Transform cameraTransform, Transform cameraTargetPositionObject)
    {
        CameraTransform = cameraTransform;
        CameraTargetPositionObject = cameraTargetPositionObject;
    }
    public void StartFollowing()
    {
        Follow = true;
    }

    public void StopFollowing()
    {
        Follow = false;
    }

    public void CalculateTargetPosition()
    {
        if (Follow)
        { 
            // Locked axes keep the goal point's current value. For example, Target (4,1,-2),
            // LookOffset (0,5,-10) and LockY with a goal y of 3 give (4,3,-12). Target must be set
            // while Follow is true.
            CameraTargetPositionObject.position = new Vector3(LockX ? CameraTargetPositionObject.position.x : Target.position.x + LookOffset.x,
                                                              LockY ? CameraTargetPositionObject.position.y : Target.position.y + LookOffset.y,
                                                              LockZ ? CameraTargetPositionObject.position.z : Target.position.z + LookOffset.z);
        }
    }

    public void Move()
    {

        // SmoothDamp carries CurrentCameraVelocity between frames, which is why Clear zeroes it;
        // SoftFollowSmoothTime is roughly the catch-up time, and MaxSoftFollowSpeed caps the speed
        // in units per second.
        if (SoftMovemenet)
        {
            //Soft movement
            CameraTransform.position = Vector3.SmoothDamp(CameraTransform.position, CameraTargetPositionObject.position, ref CurrentCameraVelocity, SoftFollowSmoothTime, MaxSoftFollowSpeed);
        }
        else
        {
            //Hard movement
            CameraTransform.position = CameraTargetPositionObject.position;
        }
    }
}
