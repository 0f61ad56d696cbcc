/*
 * Asset with a minimum distance and layer mask; when assigned, LegoCamera calls ClampRotation last
 * in each LateUpdate.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "NewLegoCameraClampRotation", menuName = "LegoCamera/ClampRotation")]
public class LegoCameraClampRotation : ScriptableObject
{
    public Vector3 MinimumDistance;
    public LayerMask ClampLayer;

    public void ClampRotation()
    {

    }
}
