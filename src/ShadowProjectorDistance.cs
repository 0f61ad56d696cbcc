/*
 * Fits a Projector's depth range to the nearest obstacle along a ray each frame, so the projected
 * shadow reaches the surface below but not far past it.
 */
using UnityEngine;

[RequireComponent(typeof(Projector))]
public class ShadowProjectorDistance : MonoBehaviour
{
    public Transform RaycastOrigin;
    public LayerMask ObstacleLayer;
    public Vector3 RaycastDirection;
    public float MaxRayLength;

    private Ray Ray;
    private Projector Projector;

    Quaternion Rotation;

    void Start()
    {
        Ray = new Ray();
        Projector = GetComponent<Projector>();
        Rotation = transform.rotation;
    }

    void LateUpdate()
    {
        if (RaycastOrigin == null)
        {
            RaycastOrigin = this.transform;
        }

        Ray.origin = RaycastOrigin.position;
        Ray.direction = RaycastDirection;

        RaycastHit[] hits = Physics.RaycastAll(RaycastOrigin.position, RaycastDirection, MaxRayLength, ObstacleLayer);
        if (hits.Length > 0)
        {
            float nearest = hits[0].distance;
            for (int i = 1; i < hits.Length; i++)
            {
                nearest = Mathf.Min(nearest, hits[i].distance);
            }
            // The far plane ends 1.75 units past the nearest hit; when nothing is hit, both planes
            // keep their previous values.
            Projector.farClipPlane = nearest+1.75f;
            Projector.nearClipPlane = .2f;
        }

        // Restoring the rotation saved in Start keeps the projector's direction fixed even when a
        // parent rotates.
        transform.rotation = Rotation;
    }

    private void OnDrawGizmos()
    {
        Gizmos.color = Color.green;
        Gizmos.DrawRay(Ray);
    }
}
