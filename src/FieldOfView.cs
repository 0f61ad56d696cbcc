/*
 * Every 0.1 seconds after Start, rebuilds VisibleTargets from the colliders on TargetMask inside
 * ViewRadius of RelativeTransform. A collider is kept only when it lies inside the view cone and
 * no ObstacleMask collider blocks the straight line to it. Start also creates an empty mesh and
 * assigns it to ViewMeshFilter, so that field must be set before Start runs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Rendering;


[System.Serializable]
public class VisibleTarget
{
    /// <summary>
    /// Distance and Direction are measured from RelativeTransform during the pass that added the
    /// entry.
    /// </summary>
    public Transform MyTransform;

    public Vector3 Direction;
    public float Distance;
}

[System.Serializable]
public struct ViewCastInfo
{
	public bool hit;
	public Vector3 point;
	public float dst;
	public float angle;

	public ViewCastInfo (bool _hit, Vector3 _point, float _dst, float _angle) {
		hit = _hit;
		point = _point;
		dst = _dst;
		angle = _angle;
	}
}

public class FieldOfView : MonoBehaviour
{
    public Transform RelativeTransform;

    public float ViewRadius;
    [Range(0, 360)]
    public float ViewAngle;

    public LayerMask TargetMask;
    public LayerMask ObstacleMask;

    public float MeshResolution;
    public int EdgeResolveIterations;
    public float EdgeDstThreshold;

    public bool DrowMesh;

    public MeshFilter ViewMeshFilter;
    Mesh m_ViewMesh;

    public List<VisibleTarget> VisibleTargets = new List<VisibleTarget>();

    // Use this for initialization
    void Start ()
    {
        m_ViewMesh = new Mesh();
        m_ViewMesh.name = "View Mesh";
        ViewMeshFilter.mesh = m_ViewMesh;

        // The coroutine is started by name, so it can be stopped by the same name; the loop never
        // ends on its own.
        StartCoroutine("FindTargetsWithDelay", 0.1f);
    }

    IEnumerator FindTargetsWithDelay(float delay)
    {
        while (true)
        {
            // The wait comes before the search, so the list stays empty for the first 0.1 seconds.
            yield return new WaitForSeconds(delay);
            FindVisibleTargets();
        }
    }

    void FindVisibleTargets()
    {

        // Cleared on each pass, so readers see only the latest pass's targets.
        VisibleTargets.Clear(); 
       

        Collider[] targetsInViewRadius = Physics.OverlapSphere(RelativeTransform.position, ViewRadius, TargetMask);

        for (int i = 0; i < targetsInViewRadius.Length; i++)
        {

            Transform target = targetsInViewRadius[i].transform;
            Vector3 dirToTarget = (target.position - RelativeTransform.position).normalized;

            // The test uses half the angle on each side of forward: ViewAngle 90 accepts targets
            // within 45 degrees. Vector3.Angle works in 3D, so height difference counts too.
            if (Vector3.Angle(RelativeTransform.forward, dirToTarget) < ViewAngle /2)
            {
                float distToTarget = Vector3.Distance(RelativeTransform.position, target.position);

                // The ray stops at the target's distance, so obstacles behind the target do not
                // hide it.
                if(!Physics.Raycast(RelativeTransform.position, dirToTarget, distToTarget, ObstacleMask))
                {

                    VisibleTarget m_VisibleTarget = new VisibleTarget();

                    m_VisibleTarget.MyTransform = target;
                    m_VisibleTarget.Distance = distToTarget;
                    m_VisibleTarget.Direction = dirToTarget;

                    VisibleTargets.Add(m_VisibleTarget);
                }
            }
        }

    }

    public float DebugRays = 1;

}
