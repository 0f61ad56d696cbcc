/*
 * Holds an orbit angle, axis and center for LegoCamera.RotateAround; an empty center becomes this
 * object in Start.
 */
using UnityEngine;

public class LegoCameraRotateAroundInfo : MonoBehaviour
{
    public float RotationAngle;
    public Vector3 RotateAroundAxis;
    public Transform RotationCenter;

    private void Start()
    {
        if(RotationCenter == null)
        {
            RotationCenter = transform;
        }
    }
}
