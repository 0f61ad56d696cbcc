/*
 * Places a shadow sprite on the nearest surface along a ray each frame and fades it with height.
 * The alpha is the renderer's starting alpha divided by the ratio of the current ground distance
 * to the smallest distance seen so far, and never drops below MinShadowAlpha.
 */
using UnityEngine;

public class ShadowProjector : MonoBehaviour {

    public Sprite ShadowSprite;
    public SpriteRenderer ShadowRenderer;
    public Transform PlayerTransform;
    public Transform RaycastOrigin;
    public LayerMask ObstacleLayer;
    public Vector3 RaycastDirection;
    public Vector3 ShadowOffset;
    public float MaxRayLength;
    public float MinShadowAlpha = 0.2f;

    private Ray Ray;
    private float GroundDistance;

    float OriginAlpha = 1;
    float MinimumDistance = 999f;

    void Start ()
    {
        Ray = new Ray();
        if(ShadowRenderer != null)
        {
            OriginAlpha = ShadowRenderer.color.a;
        }
    }

    void LateUpdate ()
    {
        if (RaycastOrigin == null)
        {
            RaycastOrigin = this.transform;
        }
    
        Ray.origin = RaycastOrigin.position;
        Ray.direction = RaycastDirection;
    
        RaycastHit[] hits = Physics.RaycastAll(RaycastOrigin.position, RaycastDirection, MaxRayLength, ObstacleLayer);
        System.Array.Sort(hits, (a, b) => a.distance.CompareTo(b.distance));
        if (hits.Length > 0)
        {
            GroundDistance = hits[0].distance;
            // MinimumDistance starts at 999 and only ever shrinks, so it holds the closest ground
            // distance since start.
            if (MinimumDistance > GroundDistance)
            {
                MinimumDistance = GroundDistance;
            }
            ShadowRenderer.transform.position = new Vector3(PlayerTransform.position.x + ShadowOffset.x, RaycastOrigin.position.y - hits[0].distance + ShadowOffset.y, PlayerTransform.position.z + ShadowOffset.z);
        }

        float alpha = (GroundDistance / MinimumDistance);

        Color color = ShadowRenderer.color;
        // For example, starting alpha 1, minimum 2 and current distance 4 give a ratio of 2 and
        // alpha 0.5; back at the minimum distance the ratio is 1 and full alpha returns.
        color.a = Mathf.Max(MinShadowAlpha, OriginAlpha / alpha);
        ShadowRenderer.color = color;
    }
}
