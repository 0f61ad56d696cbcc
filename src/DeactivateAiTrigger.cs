/*
 * When a collider named AgentName enters, each StateController in AiToActivate has AiActive set to
 * false, the reverse of ActivateAiTrigger.
 */
using UnityEngine;
using UnityEngine.Events;
using TMPro;

public class DeactivateAiTrigger : MonoBehaviour
{
    public StateController[] AiToActivate;
    public string AgentName;

    void OnTriggerEnter(Collider other)
    {
        if (other.name == AgentName)
        {
            for (int i = 0; i < AiToActivate.Length; i++)
            {
                AiToActivate[i].AiActive = false;
            }
        }
    }
}
