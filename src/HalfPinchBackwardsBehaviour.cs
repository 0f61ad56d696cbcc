/*
 * Plays its state at 0.8 speed with input blocked, and logs the normalized time on entry and on
 * every update. Exit restores input and speed 1.
 */
using UnityEngine;

public class HalfPinchBackwardsBehaviour : StateMachineBehaviour {

	public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        Debug.Log("Starting HalfPinchBackwards animation on time " + stateInfo.normalizedTime);
        InputManager.DeactiveInputs = true;
        animator.speed = 0.8f;
        
	}


    public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        Debug.Log("HalfPinchBackwards time update: " + stateInfo.normalizedTime);
    }

    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        InputManager.DeactiveInputs = false;
        // Speed is reset to 1, not to a saved value, so any earlier speed is lost.
        animator.speed = 1f;
    }
}
