/*
 * Serializable camera settings: the target, the look-at and position offsets, per-axis choices for
 * applying the look offset to the camera position, rotation clamp angles, follow smoothing, a
 * collision mask and side limits. The class holds only fields.
 */
using UnityEngine;

[System.Serializable]
public class Camera3dSetup
{
    public Transform target;
    public Vector3 lookAtOffset;
    public Vector3 offset;
    public Vector3 maxClampAngle;
    public Vector3 minClampAngle;
    public bool applyLookOffset_X_ToCamPos;
    public bool applyLookOffset_Y_ToCamPos;
    public bool applyLookOffset_Z_ToCamPos;
    public bool allowRotation = true;
    public bool clampAngle = true;
    public bool softFollow;
    public float freezeRotationAfter = 1f;
    public float smoothness = 0.1f;
    public float speed;
    public LayerMask collisionMask;
    public float rightLimit = 3.5f;
    public float leftLimit = -3.5f;
    public Vector3 RotateAroundAxis;
    public float Angle;
}
