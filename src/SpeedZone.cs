/*
 * Slows the object named Player as it nears the zone's centre, and restores the speed recorded on
 * entry when it leaves.
 */
using UnityEngine;

public class SpeedZone : MonoBehaviour
{

    float StartingValue;
    [Range(0.001f, 4.5f)] public float MinSpeed = 0.01f;
    [Range(0f, 2f)] public float MinAreaMultiplyer = 0.01f;

    void OnTriggerEnter(Collider other)
    {
        if(other.name != "Player") { return; }
        StartingValue = PlayerBehaviour.PlayerBehaviourInstance.moveSpeed;
    }

    void OnTriggerStay(Collider other)
    {
        if (other.name != "Player") { return; }
        // Speed is distance times MinAreaMultiplyer, clamped between MinSpeed and the entry speed.
        // For example, 20 units out with a multiplier of 0.1 gives 2, as long as the entry speed
        // is at least 2.
        PlayerBehaviour.PlayerBehaviourInstance.moveSpeed = Mathf.Clamp(Vector3.Distance(PlayerBehaviour.PlayerBehaviourInstance.transform.position, transform.position) * MinAreaMultiplyer, MinSpeed, StartingValue);
    }

    void OnTriggerExit(Collider other)
    {
        if (other.name != "Player") { return; }
        PlayerBehaviour.PlayerBehaviourInstance.moveSpeed = StartingValue;
    }
}
