/*
 * Moves and aims the attached camera each frame through swappable logic assets. Start builds a
 * sphere under a parent at the origin to serve as the goal point, resets the movement and rotation
 * assets, and hands them the camera, the goal point and FocusTarget. LateUpdate places and orbits
 * the goal point, moves and turns the camera, then runs the clamp assets.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class LegoCamera : MonoBehaviour
{
    public bool Debugging;
    public Transform FocusTarget;

    public LegoCameraMovement MovementLogic;
    public LegoCameraRotation RotationLogic;
    public LegoCameraClampMovement ClampMovementLogic;
    public LegoCameraClampRotation ClampRotationogic;

    private Transform CameraTargetPositionObjectParent;
    private Transform CameraTargetPositionObject;

    void Start()
    {
        CameraTargetPositionObjectParent = new GameObject("LegoCameraTargetPositionObjectParent").transform;
        CameraTargetPositionObjectParent.position = new Vector3(0, 0, 0);
        CameraTargetPositionObject = GameObject.CreatePrimitive(PrimitiveType.Sphere).transform;
        CameraTargetPositionObject.SetParent(CameraTargetPositionObjectParent); ;
        // Starting the goal point at the camera keeps Move from pulling the camera to the origin
        // on the first frame.
        CameraTargetPositionObject.position = transform.position;

        if (MovementLogic != null)
        {
            MovementLogic.Clear();
        }
        if (RotationLogic != null)
        {
            RotationLogic.Clear();
        }

        if (MovementLogic != null)
        {
            ChangeMoveLogic(MovementLogic);
        }
        if (RotationLogic != null)
        {
            ChangeRotationLogic(RotationLogic);
        }
    }

    void LateUpdate()
    {
        // Order matters: the goal point is placed and orbited before Move copies it to the camera,
        // and Rotate runs after Move so it aims from the camera's new position.
        if(MovementLogic != null)
        {
            MovementLogic.CalculateTargetPosition();
        }

        if (RotationLogic != null)
        {
            RotationLogic.RotationAround();
        }

        if (MovementLogic != null)
        {
            MovementLogic.Move();
        }

        if (RotationLogic != null)
        {
            RotationLogic.Rotate();
        }

        if (ClampMovementLogic != null)
        {
            ClampMovementLogic.ClampMove();
        }

        if (ClampRotationogic != null)
        {
            ClampRotationogic.ClampRotation();
        }

    }

    public void RotateAround(LegoCameraRotateAroundInfo rotationInfo)
    {
        if (RotationLogic != null)
        {
            // The center's position is read once here, so the orbit keeps that point even if
            // RotationCenter moves later.
            RotationLogic.RotateAround(rotationInfo.RotationCenter.position, rotationInfo.RotateAroundAxis, rotationInfo.RotationAngle);
        }
    }

    public void ResetRotateAround()
    {
        if (RotationLogic != null)
        {
            RotationLogic.ResetRotateAround();
        }
    }

    public void ChangeMoveLogic(LegoCameraMovement newMovement)
    {
        if (MovementLogic != null)
        {
            // The outgoing asset is detached from this camera; in Start it is the same asset, and
            // it is reattached below.
            MovementLogic.Target = null;
            MovementLogic.SetCameraTransform(null, null);
        }

        MovementLogic = newMovement;
        // newMovement must be non-null, and this must run after Start, since both it and the goal
        // point are dereferenced here.
        MovementLogic.Target = FocusTarget;
        MovementLogic.SetCameraTransform(transform, CameraTargetPositionObject.transform);
    }

    public void ChangeRotationLogic(LegoCameraRotation newRotation)
    {
        if (RotationLogic != null)
        {
            RotationLogic.Target = null;
            RotationLogic.SetCameraTransform(null, null);
        }

        RotationLogic = newRotation;
        RotationLogic.Target = FocusTarget;
        RotationLogic.SetCameraTransform(transform, CameraTargetPositionObject);
    }

}
