/*
 * Lets the state play normally until 85% of its normalized time, then slows the animator to a
 * tenth of its speed. Exit restores speed 1.
 */
using UnityEngine;

public class HalfPinchBehaviour : StateMachineBehaviour {

    private bool slowed;

    override public void OnStateEnter (Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        // Cleared on entry so the slowdown happens once on each visit.
        slowed = false;
	}

	override public void OnStateUpdate (Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        if(!slowed && stateInfo.normalizedTime > 0.85) {
            animator.speed = 0.1f;
            slowed = true;
        }
	}

	override public void OnStateExit (Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        animator.speed = 1;
	}
}
