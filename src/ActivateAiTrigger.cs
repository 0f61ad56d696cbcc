/*
 * When a collider whose object name equals AgentName enters this trigger, every StateController in
 * AiToActivate gets AiActive set to true.
 */
using UnityEngine;
using UnityEngine.Events;
using TMPro;

public class ActivateAiTrigger : MonoBehaviour
{
    public StateController[] AiToActivate;
    public string AgentName;

    void OnTriggerEnter(Collider other)
    {
        if (other.name == AgentName)
        {
            for (int i = 0; i < AiToActivate.Length; i++)
            {
                AiToActivate[i].AiActive = true;
            }
        }
    }
}
