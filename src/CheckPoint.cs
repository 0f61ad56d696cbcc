/*
 * Sets Health.SavePoint to this transform when an object named Player enters.
 */
using UnityEngine;

public class CheckPoint : MonoBehaviour
{
    void OnTriggerEnter(Collider other)
    {
        if (other.name == "Player")
        {
            other.GetComponent<Health>().SavePoint = transform;
        }
    }
}
