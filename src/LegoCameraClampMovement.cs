/*
 * Asset with a minimum distance and layer mask; when assigned, LegoCamera calls ClampMove each
 * LateUpdate after movement.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "NewLegoCameraClampMovement", menuName = "LegoCamera/ClampMovement")]
public class LegoCameraClampMovement : ScriptableObject
{
    public Vector3 MinimumDistance;
    public LayerMask ClampLayer;

    public void ClampMove()
    {

    }
}
