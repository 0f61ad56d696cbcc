/*
 * Moves a chosen Transform to a stored world position when Teleport is called; the position and
 * object can come from the inspector or from the setter overloads.
 */
using UnityEngine;

/// <summary>
/// Teleport a specific object
/// </summary>
public class TeleportObject : MonoBehaviour
{
    public Transform TargetPosition;
    public Transform TargetObject;

    private Vector3 targetPos;

    private void Start()
    {
        // The position is copied once here, so later moves of TargetPosition are not followed;
        // with neither it nor a setter call, the target stays at the origin.
        if (TargetPosition != null)
        {
            targetPos = TargetPosition.position;
        }
    }

    public void SetTargetPosition(Vector3 targetPosition)
    {
        targetPos = targetPosition;
    }

    public void SetTargetPosition(Transform targetPosition)
    {
        targetPos = targetPosition.position;
    }

    public void SetTargetObject(Transform targetObject)
    {
        TargetObject = targetObject;
    }

    public void SetTargetObject(GameObject targetObject)
    {
        TargetObject = targetObject.transform;
    }

    public void Teleport()
    {
        if (TargetObject != null)
        {
            TargetObject.transform.position = targetPos;
        }
        else
        {
            Debug.Log("No target object for teleporting set!");
        }
    }

}
