/*
 * Applies Direction times force to this object's Rigidbody in the chosen mode, once at Start, on
 * every physics step, or both.
 */
using UnityEngine;

public class AddCustomForce : MonoBehaviour
{
    public Vector3 Direction;
    public float force;
    public ForceMode mode;

    public bool AddOnStart;
    public bool AddConstat;
    Rigidbody m_Rigidbody;

    // Use this for initialization
    void Start()
    {
        // Cached for FixedUpdate's per-step calls.
        m_Rigidbody = GetComponent<Rigidbody>();
        if(AddOnStart)
            GetComponent<Rigidbody>().AddForce(Direction * force, mode);
    }

    void FixedUpdate()
    {
        if(AddConstat)
            m_Rigidbody.AddForce(Direction * force, mode);
    }
}
