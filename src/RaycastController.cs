/*
 * Provides collider-based ray-casting data and distance probes for a character. Awake caches the
 * BoxCollider components, and the ray counts and spacing are then derived from the active
 * collider's bounds, shrunk by skinWidth on every side. UpdateRaycastOrigins fills corner origins
 * for callers to cast from. The four distance methods each cast two parallel rays from opposite
 * edges and return the shorter hit, or a sentinel value when the needed rays miss. col must be set
 * (by Awake or SwitchCollider) before any other method runs.
 */
using UnityEngine;

[RequireComponent(typeof(BoxCollider))]
public class RaycastController : MonoBehaviour
{

    /// <summary>
    /// Only LeftDistance and RightDistance use this mask; GroundDistance and CeilingDistance hit
    /// any layer.
    /// </summary>
    public LayerMask collisionMask;
    [HideInInspector]
    public bool thirdDimension;

    /// <summary>
    /// Inset from the collider surface so that ray origins start slightly inside the box.
    /// </summary>
    public const float skinWidth = 0.015f;
    const float dstBetweenRays = 0.15f;
    [HideInInspector]
    public int horizontalRayCount;
    [HideInInspector]
    public int verticalRayCount;
    [HideInInspector]
    public float horizontalRaySpacing;
    [HideInInspector]
    public float verticalRaySpacing;
    [HideInInspector]
    public float xLateralRaySpacing;
    [HideInInspector]
    public float zLateralRaySpacing;
    [HideInInspector]
    public BoxCollider col;
    [HideInInspector]
    public BoxCollider[] MyColliders;
    public RaycastOrigins raycastOrigins;

    public virtual void Awake()
    {
        col = GetComponent<BoxCollider>();
        MyColliders = GetComponents<BoxCollider>();
    }

    /// <summary>
    /// Every collider is enabled first, so the chosen one is enabled when its bounds are read for
    /// spacing. All the others are then disabled. If Number is outside the array, every collider
    /// ends disabled and col keeps its previous value.
    /// </summary>
    public void SwitchCollider(int Number)
    {
        foreach (BoxCollider b in MyColliders)
        {
            b.enabled = true;
        }
        for (int i = 0; i < MyColliders.Length; i++)
        {
            BoxCollider b = MyColliders[i];
            if (i == Number)
            {
                col = b;
                CalculateRaySpacing();
            }
            else
            {
                b.enabled = false;
            }
        }
    }

    public virtual void Start() {

        CalculateRaySpacing();

    }

    /// <summary>
    /// Must be called after the collider moves, because the stored origins are plain copies of its
    /// current bounds.
    /// </summary>
    public void UpdateRaycastOrigins() {
        Bounds bounds = col.bounds;
        bounds.Expand(skinWidth * -2);

        // The 2D corners take their z from the transform's local position, not from the bounds.
        raycastOrigins.bottomLeft = new Vector3(bounds.min.x, bounds.min.y, transform.localPosition.z);
        raycastOrigins.bottomRight = new Vector3(bounds.max.x, bounds.min.y, transform.localPosition.z);
        raycastOrigins.topLeft = new Vector3(bounds.min.x, bounds.max.y, transform.localPosition.z);
        raycastOrigins.topRight = new Vector3(bounds.max.x, bounds.max.y, transform.localPosition.z);



        if (thirdDimension)
        {
            // The front and back origins take their x from the transform's local position and are
            // left untouched when thirdDimension is false.
            raycastOrigins.bottomFront = new Vector3(transform.localPosition.x, bounds.min.y, bounds.min.z);
            raycastOrigins.bottomBack = new Vector3(transform.localPosition.x, bounds.min.y, bounds.max.z);
            raycastOrigins.topFront = new Vector3(transform.localPosition.x, bounds.max.y, bounds.min.z);
            raycastOrigins.topBack = new Vector3(transform.localPosition.x, bounds.max.y, bounds.max.z);
        }
    }

    public void CalculateRaySpacing() {
        Bounds bounds = col.bounds;
        bounds.Expand(skinWidth * -2);

        float boundsWidth = bounds.size.x;
        float boundsHeight = bounds.size.y;

        // Worked example: an inset height of 1.0 gives round(6.67) = 7 rays spaced 1/6, about
        // 0.167. A height of 0.2 rounds to 1 and is raised to 2, which keeps the divisor below
        // from reaching zero.
        horizontalRayCount = Mathf.RoundToInt(boundsHeight / dstBetweenRays) < 2 ? 2 : Mathf.RoundToInt(boundsHeight / dstBetweenRays);
        verticalRayCount = Mathf.RoundToInt(boundsWidth / dstBetweenRays) < 2 ? 2 : Mathf.RoundToInt(boundsWidth / dstBetweenRays);

        horizontalRaySpacing = bounds.size.y / (horizontalRayCount - 1);
        verticalRaySpacing = bounds.size.x / (verticalRayCount - 1);

        // Half the box width and half its depth.
        xLateralRaySpacing = bounds.size.x / 2;
        zLateralRaySpacing = bounds.size.z / 2;
    }

    /// <summary>
    /// Casts downward from near the left, then the right, bottom edge. Both origins use col.size
    /// (the unscaled size), dividing by 2.3 instead of 2 so they sit above the bottom. For example,
    /// with size.y = 2 the offset is 2/2.3 - 0.015 ≈ 0.855 below center, which is 0.145 above the
    /// bottom edge. The method returns the shorter of two hits, or the right ray's distance when
    /// the left ray misses. It returns -1 when the right ray misses.
    /// </summary>
    public float GroundDistance()
    {
        RaycastHit hit;
        Vector3 bottomCenter = col.bounds.center;
        bottomCenter.y -= col.size.y / 2.3f - skinWidth;
        bottomCenter.x -= col.size.x / 2 - skinWidth;
        if (Physics.Raycast(bottomCenter, -Vector3.up, out hit))
        {
            float distanceFromBottomCenter = Vector3.Distance(bottomCenter, hit.point);

            Debug.DrawLine(bottomCenter, hit.point, Color.black);

            bottomCenter = col.bounds.center;
            bottomCenter.y -= col.size.y / 2.3f - skinWidth;
            bottomCenter.x += col.size.x / 2 - skinWidth;

            if (Physics.Raycast(bottomCenter, -Vector3.up, out hit))
            {
                Debug.DrawLine(bottomCenter, hit.point, Color.black);

                float distanceFromBottomCenter2 = Vector3.Distance(bottomCenter, hit.point);
                return distanceFromBottomCenter < distanceFromBottomCenter2 ? distanceFromBottomCenter : distanceFromBottomCenter2;
            }
        }
        else
        {
            bottomCenter = col.bounds.center;
            bottomCenter.y -= col.size.y / 2.3f - skinWidth;
            bottomCenter.x += col.size.x / 2 - skinWidth;

            if (Physics.Raycast(bottomCenter, -Vector3.up, out hit))
            {
                return Vector3.Distance(bottomCenter, hit.point);
            }
        }

        return -1;
    }

    /// <summary>
    /// Mirrors GroundDistance upward, with origins exactly at the top edge less skinWidth. It
    /// returns 999 when the right ray misses, including when the left ray has hit.
    /// </summary>
    public float CeilingDistance()
    {
        RaycastHit hit;
        Vector3 upperCenter = col.bounds.center;
        upperCenter.y += col.size.y / 2 - skinWidth;
        upperCenter.x -= col.size.x / 2 - skinWidth;
        if (Physics.Raycast(upperCenter, Vector3.up, out hit))
        {
            float distanceFromBottomCenter = Vector3.Distance(upperCenter, hit.point);

            Debug.DrawLine(upperCenter, hit.point, Color.green);

            upperCenter = col.bounds.center;
            upperCenter.y += col.size.y / 2 - skinWidth;
            upperCenter.x += col.size.x / 2 - skinWidth;

            if (Physics.Raycast(upperCenter, Vector3.up, out hit))
            {
                Debug.DrawLine(upperCenter, hit.point, Color.black);

                float distanceFromBottomCenter2 = Vector3.Distance(upperCenter, hit.point);
                return distanceFromBottomCenter < distanceFromBottomCenter2 ? distanceFromBottomCenter : distanceFromBottomCenter2;
            }
        }
        else
        {
            upperCenter = col.bounds.center;
            upperCenter.y += col.size.y / 2 - skinWidth;
            upperCenter.x += col.size.x / 2 - skinWidth;
            if (Physics.Raycast(upperCenter, Vector3.up, out hit))
            {
                Debug.DrawLine(upperCenter, hit.point, Color.black);
                return Vector3.Distance(upperCenter, hit.point);
            }
        }

        return 999;
    }

    /// <summary>
    /// Casts left up to 100 units along collisionMask. The upper ray starts addictionalSpace above
    /// the top edge and the lower ray starts addictionalSpace below the bottom edge; for example,
    /// 0.1 widens the probed span by 0.1 at each end. Both rays are shifted in z by zOffeset. The
    /// shorter hit is returned, or 999.
    /// </summary>
    public float LeftDistance(float addictionalSpace = 0, float zOffeset = 0)
    {
        RaycastHit hit;
        Vector3 center = col.bounds.center;
        center.z = col.bounds.center.z + zOffeset;
        center.x -= col.size.x / 2 - skinWidth;
        center.y += col.size.y / 2 - skinWidth + addictionalSpace;
        if (Physics.Raycast(center, Vector3.left, out hit, 100, collisionMask))
        {
            float distanceFromBottomCenter = Vector3.Distance(center, hit.point);

            Debug.DrawLine(center, hit.point, Color.red);

            center = col.bounds.center;
            center.z = col.bounds.center.z + zOffeset;
            center.x -= col.size.x / 2 - skinWidth;
            center.y -= col.size.y / 2 - skinWidth + addictionalSpace;

            if (Physics.Raycast(center, Vector3.left, out hit, 100, collisionMask))
            {
                float distanceFromBottomCenter2 = Vector3.Distance(center, hit.point);
                Debug.DrawLine(center, hit.point, Color.red);

                return distanceFromBottomCenter < distanceFromBottomCenter2 ? distanceFromBottomCenter : distanceFromBottomCenter2;
            }
        }
        else
        {
            // When the upper ray misses, this lower ray ignores addictionalSpace.
            center = col.bounds.center;
            center.z = col.bounds.center.z + zOffeset;
            center.x -= col.size.x / 2 - skinWidth;
            center.y -= col.size.y / 2 - skinWidth;
            if (Physics.Raycast(center, Vector3.left, out hit, 100, collisionMask))
            {
                Debug.DrawLine(center, hit.point, Color.red);
                return Vector3.Distance(center, hit.point);
            }
        }

        return 999;
    }

    /// <summary>
    /// Same as LeftDistance but casting right, with the same 999 sentinel and the same asymmetry
    /// when the upper ray misses.
    /// </summary>
    public float RightDistance(float addictionalSpace = 0, float zOffeset = 0)
    {
        RaycastHit hit;
        Vector3 center = col.bounds.center;
        center.z = col.bounds.center.z + zOffeset;
        center.x += col.size.x / 2 - skinWidth;
        center.y += col.size.y / 2 - skinWidth + addictionalSpace;
        if (Physics.Raycast(center, Vector3.right, out hit, 100, collisionMask))
        {
            float distanceFromBottomCenter = Vector3.Distance(center, hit.point);

            Debug.DrawLine(center, hit.point, Color.green);

            center = col.bounds.center;
            center.z = col.bounds.center.z + zOffeset;
            center.x += col.size.x / 2 - skinWidth;
            center.y -= col.size.y / 2 - skinWidth + addictionalSpace;


            if (Physics.Raycast(center, Vector3.right, out hit, 100, collisionMask))
            {
                float distanceFromBottomCenter2 = Vector3.Distance(center, hit.point);
                Debug.DrawLine(center, hit.point, Color.green);

                return distanceFromBottomCenter < distanceFromBottomCenter2 ? distanceFromBottomCenter : distanceFromBottomCenter2;
            }
        }
        else
        {
            center = col.bounds.center;
            center.z = col.bounds.center.z + zOffeset;
            center.x += col.size.x / 2 - skinWidth;
            center.y -= col.size.y / 2 - skinWidth;

            if (Physics.Raycast(center, Vector3.right, out hit, 100, collisionMask))
            {
                Debug.DrawLine(center, hit.point, Color.green);
                return Vector3.Distance(center, hit.point);
            }
        }

        return 999;
    }

    /// <summary>
    /// Corner origins filled by UpdateRaycastOrigins.
    /// </summary>
    public struct RaycastOrigins {
        public Vector3 topLeft, topRight;
        public Vector3 bottomLeft, bottomRight;
        public Vector3 topFront, topBack;
        public Vector3 bottomFront, bottomBack;
    }
}
