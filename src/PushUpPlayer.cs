/*
 * Lifts the object named Player by one unit and calls VerticalVelocity(0) on entering this
 * trigger, and again on every physics step it stays inside.
 */
using UnityEngine;

public class PushUpPlayer : MonoBehaviour {

    void OnTriggerStay(Collider other)
    {
        if (other.name == "Player")
        {
            PlayerBehaviour.PlayerBehaviourInstance.transform.position += Vector3.up;
            PlayerBehaviour.PlayerBehaviourInstance.VerticalVelocity(0);
        }
    }
    void OnTriggerEnter(Collider other)
    {
        if(other.name == "Player")
        {
            PlayerBehaviour.PlayerBehaviourInstance.transform.position += Vector3.up;
            PlayerBehaviour.PlayerBehaviourInstance.VerticalVelocity(0);
        }
    }
}
