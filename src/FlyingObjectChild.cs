/*
 * Spins an object on all three axes at rotSpeed degrees per second, easing toward the growing
 * target angles with damping each physics step.
 */
using UnityEngine;

public class FlyingObjectChild : MonoBehaviour
{
    [SerializeField]
    GameObject m_Parent;

    float desiredRotX;
    float desiredRotY;
    float desiredRotZ;

    public float rotSpeed = 100f;
    public float damping = 10f;

    void Start()
    {
       desiredRotX = transform.eulerAngles.x;
       desiredRotY = transform.eulerAngles.y;
       desiredRotZ = transform.eulerAngles.z;
    }

    private void FixedUpdate()
    {
        desiredRotX += rotSpeed * Time.deltaTime;
        desiredRotY += rotSpeed * Time.deltaTime;
        desiredRotZ += rotSpeed * Time.deltaTime;

        // The target angles grow without bound; Quaternion.Euler wraps them, so the spin keeps
        // going.
        Quaternion desiredRotation = Quaternion.Euler(desiredRotX, desiredRotY, desiredRotZ);
        transform.rotation = Quaternion.Lerp(transform.rotation, desiredRotation, Time.deltaTime * damping);
    }
   
}
