/*
 * Plays the push voice through the AudioEvents currently chosen by StepsSounds and raises a game
 * event when a push state starts, and raises a second event when it ends.
 */
using UnityEngine;

public class PushAudios : StateMachineBehaviour
{
    public GameEvent OnPlayerPlayPushVoice;
    public GameEvent OnPlayerStopPushing;

    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {

        animator.GetComponent<StepsSounds>().CurrentAudioEvent.PushVoice();
        OnPlayerPlayPushVoice.Raise();
    }

    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        OnPlayerStopPushing.Raise();
    }
}
