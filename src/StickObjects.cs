/*
 * Every frame, in edit and play mode, measures the downward distance from the lower corner of this
 * object's slightly shrunk box collider to the first hit on CollisionMask. When Snap is on, it
 * moves the object down by that distance.
 */
using UnityEngine;

[ExecuteInEditMode]
public class StickObjects : MonoBehaviour
{
	public LayerMask CollisionMask;

	public float MinDistanceToSnap = 0.01f;

	public bool Snap;

	public float SkinWidth = 0.015f;

	[SerializeField]
	private Vector3 m_LayerDistance = Vector3.zero;

	private BoxCollider m_Col;

	private RaycastHit m_Hit;

	private Vector3 m_RayStart;

	private GameObject m_HittedGameObject;

	private void Start()
	{
		m_Col = this.GetComponent<BoxCollider>();
	}

	private void Update()
	{
		m_LayerDistance.y = GroundDistance();
		// GroundDistance returns -1 when the ray hits nothing, so the object stays where it is.
		if (Snap && m_LayerDistance.y != -1f)
		{
			SnapObj();
		}
	}

	public float GroundDistance()
	{
		Bounds bound = m_Col.bounds;
		// Expanding by -2 * SkinWidth shrinks each side by SkinWidth, so the ray starts just
		// inside the collider's lower corner.
		bound.Expand(SkinWidth * -2);
		m_RayStart = new Vector3(bound.min.x, bound.min.y, transform.position.z);
		// The ray runs an unlimited distance, and m_Hit and m_HittedGameObject keep the result for
		// SnapObj.
		if (Physics.Raycast(m_RayStart, Vector3.down, out m_Hit, Mathf.Infinity, CollisionMask))
		{
			m_HittedGameObject = m_Hit.collider.gameObject;
			Debug.DrawLine(m_RayStart, m_Hit.point, Color.black);
			return Vector3.Distance(m_RayStart, m_Hit.point);
		}

		return -1;
	}

	public void SnapObj()
	{
		if (m_HittedGameObject != null)
		{
			// Moves the object down by the measured gap less the skin offset, which puts its bounds'
			// lower corner onto the hit surface.
			transform.position -= m_LayerDistance - Vector3.up * SkinWidth;
		}
	}
}
