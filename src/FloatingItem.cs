using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Enables the item to float over the road, usefull for pickups
/// </summary>
public class FloatingItem : MonoBehaviour
{
    private Vector3 startTorque;

    private Rigidbody m_Rigidbody;

    public Vector3 torque = Vector3.zero;
    public float FloatingForce = 10;

    /// <summary>
    /// Stop at this y coordinate
    /// </summary>
    public float MinY = 1;

    void Start()
    {
        m_Rigidbody = GetComponent<Rigidbody>();
        startTorque = torque;

        // This limits spin to 2 rad/s and the push-out speed from overlaps to 4.
        m_Rigidbody.maxAngularVelocity = 2;
        m_Rigidbody.maxDepenetrationVelocity = 4;
    }

    void FixedUpdate()
    {
        // If startTorque.y is zero, this condition always holds. The torque then only eases back
        // to its start value, and AddTorque is never used.
        if (torque.y >= startTorque.y || torque.y <= -startTorque.y)
        {
            torque = Vector3.Lerp(torque, startTorque, 2 * Time.deltaTime);
            m_Rigidbody.angularVelocity = torque;
        }
        else
        {

            m_Rigidbody.AddTorque(torque, ForceMode.VelocityChange);
        }


        // A vertical force is applied on every physics step: FloatingForce upward at or below MinY
        // and a fixed 20 downward above it.
        if (transform.position.y <= MinY)
        {
            m_Rigidbody.AddForce(Vector3.up * FloatingForce);
        }
        else
        {
            m_Rigidbody.AddForce(Vector3.down * 20f);
        }
    }

    void OnCollisionEnter(Collision collision)
    {
        StartCoroutine(AddPushForce(collision.contacts[0].normal));
    }

    IEnumerator AddPushForce(Vector3 dir)
    {
        // All constraints are removed on the first hit and are never restored in this class.
        m_Rigidbody.constraints = RigidbodyConstraints.None;

        float timer = Time.time;
        m_Rigidbody.AddForce(dir, ForceMode.Acceleration);
        // For one second after a hit, the current spin is added to torque every frame.
        while (Time.time - timer <= 1)
        {
            torque += m_Rigidbody.angularVelocity;

            yield return null;
        }
    }
}
