/*
 * Each frame, turns the object to face target. When no target is set and LookAtMainCamera is on,
 * it faces the main camera instead, and FlipObject then negates the pitch and adds 180° around y.
 */
using UnityEngine;

public class LookAtObj : MonoBehaviour
{
    public bool LookAtMainCamera = false;
    public bool FlipObject = false;
    public Transform target;

    void Update()
    {
        if (target != null)
        {
            transform.LookAt(target);
        }
        else
        {
            if (LookAtMainCamera)
            {
                transform.LookAt(Camera.main.transform);
                if (FlipObject)
                {
                    transform.localEulerAngles = new Vector3(transform.localEulerAngles.x * -1, transform.localEulerAngles.y + 180, transform.localEulerAngles.z);
                }
            }
        }
    }
}
