/*
 * Sets TargetAi.OptionalChangeStateCondition to true when a collider named TriggerAgent enters and
 * to false when it leaves; other colliders change nothing.
 */
using UnityEngine;
using UnityEngine.Events;
using TMPro;

public class OptionalChangeStateTrigger : MonoBehaviour
{
    public StateController TargetAi;
    public string TriggerAgent;

    void OnTriggerEnter(Collider other)
    {
        if (other.name == TriggerAgent)
        {
            TargetAi.OptionalChangeStateCondition = true;
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.name == TriggerAgent)
        {
            TargetAi.OptionalChangeStateCondition = false;
        }
    }
}
