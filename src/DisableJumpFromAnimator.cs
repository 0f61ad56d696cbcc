/*
 * Sets PlayerInput's DisableJump while this animator state runs: true on entering the state, false
 * on leaving it.
 */
using UnityEngine;

public class DisableJumpFromAnimator : StateMachineBehaviour {

    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
		PlayerInput.Instance.DisableJump = true;
	}

    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
		PlayerInput.Instance.DisableJump = false;
	}
}
