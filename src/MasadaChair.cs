/*
 * Fires the chair's events on interaction, but only while the player animator is not already
 * sitting and no effect is in use.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using TriggerSystem;

public class MasadaChair : MonoBehaviour
{
    private bool IsSitting;

    public EventTriggerSystem ChairEvents;

    private float InputDelayTimer;
    private float ReceiveInputDelay = 5;
    public Animator PlayerAnimator
    {
        get { return PlayerBehaviour.PlayerBehaviourInstance.Anim; }
    }

    public void Interact()
    {
        if (PlayerBehaviour.PlayerBehaviourInstance.Anim.GetBool("Sitting") == false && !PlayerBehaviour.PlayerBehaviourInstance.IsUsingAnyEffect(string.Empty))
        {
            ChairEvents.ExecuteOnCall();
        }
    }
}
