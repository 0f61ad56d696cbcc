/*
 * Finds hand grip points on a ledge with physics rays on each physics step. The inspector ray
 * starts and directions are given for one facing and are remapped from the character's yaw. Two
 * rays are then cast down toward the ledge surface, and their hits set the public hand positions
 * and per-hand flags. A second pair of forward rays, cast at each hand's height, moves the hand x
 * onto the ledge face.
 */
using UnityEngine;

public class LedgeClimb : MonoBehaviour
{
    public bool UseIK;
    public LayerMask Layer;
    public bool LeftHandIK;
    public bool RightHandIK;
    /// <summary>
    /// Offsets from the character position, used as given when the yaw lies between 45 and 135
    /// degrees. Other facings use a remapped copy.
    /// </summary>
    public Vector3 LeftHandRayStart;
    public Vector3 RightHandRayStart;
    /// <summary>
    /// Added to -transform.up to tilt each downward hand ray.
    /// </summary>
    public Vector3 LeftHandRayDir;
    public Vector3 RightHandRayDir;
    [HideInInspector]
    public Vector3 LeftHandPos;
    [HideInInspector]
    public Vector3 RightHandPos;
    Quaternion LeftHandRot;
    Quaternion RightHandRot;

    public bool LeftFootIK;
    public bool RightFootIK;

    /// <summary>
    /// Length of the two hand rays, in world units.
    /// </summary>
    float RayDistance = 0.6f;

    Animator anim;

    void Start()
    {
        anim = GetComponent<Animator>();
    }
    
    void FixedUpdate()
    {
        RaycastHit LeftHandHit;
        RaycastHit RightHandHit;
        RaycastHit hit;
        // Only these locals are remapped, so the serialized inspector values stay unchanged
        // between steps.
        Vector3 lStart = LeftHandRayStart;
        Vector3 rStart = RightHandRayStart;
        Vector3 lDir = LeftHandRayDir;
        Vector3 rDir = RightHandRayDir;
        
        // localEulerAngles.y lies in [0, 360), and the branches split it into four quarters
        // centred on 270, 180, 90 and 0. The shared boundaries 225 and 135 go to the first branch
        // that matches.
        if (transform.localEulerAngles.y >= 225 && transform.localEulerAngles.y <= 315)
        {
            // Around 270 the setup is mirrored: the x offset flips sign, and so does the z tilt.
            lStart.x *= -1;
            rStart.x *= -1;
            lDir.z *= -1;
            rDir.z *= -1;
        }else if (transform.localEulerAngles.y >= 135 && transform.localEulerAngles.y <= 225)
        {
            // Around 180 the sideways offset moves onto z with its sign flipped, and the z tilt
            // moves onto x. For example, a start of (0.3, 1.5, 0) becomes (0, 1.5, -0.3).
            lStart.z = -lStart.x;
            lStart.x = 0;
            rStart.z = -rStart.x;
            rStart.x = 0;
            lDir.x = lDir.z;
            lDir.z = 0;
            rDir.x = rDir.z;
            rDir.z = 0;
        }else if (transform.localEulerAngles.y >= 45 && transform.localEulerAngles.y <= 135)
        {
            
        }
        else
        {
            // Around 0 (yaw above 315 or below 45), the offset moves onto z without the sign flip.
            lStart.z = lStart.x;
            lStart.x = 0;
            rStart.z = rStart.x;
            rStart.x = 0;
            lDir.x = lDir.z;
            lDir.z = 0;
            rDir.x = rDir.z;
            rDir.z = 0;
        }
        
        if (Physics.Raycast(transform.position + lStart, -transform.up + lDir, out LeftHandHit,
            RayDistance, Layer))
        {
            // On a miss the flag clears, but LeftHandPos keeps its last hit.
            LeftHandIK = true;
            LeftHandPos = LeftHandHit.point;
            Debug.DrawRay(LeftHandHit.point, Vector3.up, Color.white);
            
        }
        else
        {
            LeftHandIK = false;
        }
        
        if (Physics.Raycast(transform.position + rStart, -transform.up + rDir, out RightHandHit,
            RayDistance, Layer))
        {
            RightHandIK = true;
            RightHandPos = RightHandHit.point;
            Debug.DrawRay(RightHandHit.point, Vector3.up, Color.white);
        }
        else
        {
            RightHandIK = false;
        }
        
        // Horizontal forward ray starting 0.01 below the right hand's last height, offset by a
        // tenth of the forward x from the character. A hit replaces only the hand's x, so the y
        // and z from the downward ray stay. With RightHandPos.y = 2.0, the ray runs at y = 1.99.
        if (Physics.Raycast(new Vector3(transform.position.x + transform.forward.x/10, RightHandPos.y -
            0.01f, transform.position.z), transform.forward, out hit,
            1, Layer))
        {
            Debug.DrawRay(new Vector3(transform.position.x + transform.forward.x/10, RightHandPos.y -
            0.01f, transform.position.z), transform.forward, Color.blue);
            RightHandPos.x = hit.point.x;
        }
        // Same for the left hand. It also runs when the downward ray missed on this step, using
        // the stored height.
        if (Physics.Raycast(new Vector3(transform.position.x + transform.forward.x/10, LeftHandPos.y -
            0.01f, transform.position.z), transform.forward, out hit,
            1, Layer))
        {
            Debug.DrawRay(new Vector3(transform.position.x + transform.forward.x/10, LeftHandPos.y -
            0.01f, transform.position.z), transform.forward, Color.blue);
            LeftHandPos.x = hit.point.x;
        }
        
        Debug.DrawLine(transform.position + lStart, (((-transform.up + lDir) * RayDistance) +
        (transform.position + lStart)), Color.green);
        Debug.DrawLine(transform.position + rStart, (((-transform.up + rDir) * RayDistance) +
        (transform.position + rStart)), Color.green);
    }
    
    void OnAnimatorIK(int layerIndex)
    {
        if (UseIK)
        {
            if (LeftHandIK)
            {
            }

            if (RightHandIK)
            {
            }
        }
    }
}
