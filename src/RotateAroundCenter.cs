using UnityEngine;

public class RotateAroundCenter : MonoBehaviour 
{
    public Vector3 Center;
    public float Angle;

    /// <summary>
    /// Center is entered as an offset from the starting position.
    /// </summary>
    void Start()
    {
        // Make the center relative to our starting position
        Center += transform.position;
    }

	// Update is called once per frame
	void Update ()
	{
       // Angle is in degrees around z and is applied once per frame, not scaled by time.
       transform.position = RotatePointAroundPivot(transform.position, Center, Quaternion.Euler(0, 0, Angle)); 
	}

    public static Vector3 RotatePointAroundPivot(Vector3 m_Point, Vector3 m_Pivot, Quaternion m_Angle)
    {
        // Example: point (1,0,0), pivot (0,0,0) and 90 degrees give (0,1,0).
        return m_Angle * (m_Point - m_Pivot) + m_Pivot;
    }
}
