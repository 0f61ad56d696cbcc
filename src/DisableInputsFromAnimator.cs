/*
 * Sets the global InputManager.DeactiveInputs flag while its state runs and clears it on exit.
 * With CompareMovingSpeed on, input is blocked only when the character moves slower than
 * MovingSpeed. It reads the isMoving parameter when a PlayerBehaviour instance exists, and Speed
 * otherwise.
 */
using UnityEngine;

using UnityEngine;
/// <summary>
/// Script to disable inputs from animator
/// </summary>
public class DisableInputsFromAnimator : StateMachineBehaviour
{
	public bool CompareMovingSpeed;
	public float MovingSpeed = 0.31f;

	public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		if (CompareMovingSpeed) {
			// At or above the threshold nothing is written; for example, isMoving 0.5 against 0.31
			// leaves the flag as it was.
			if (PlayerBehaviour.PlayerBehaviourInstance != null && animator.GetFloat ("isMoving") < MovingSpeed) {
				InputManager.DeactiveInputs = true;
			} else if (PlayerBehaviour.PlayerBehaviourInstance == null && animator.GetFloat ("Speed") < MovingSpeed) {
				InputManager.DeactiveInputs = true;
			}
		} else {
			InputManager.DeactiveInputs = true;
		}
	}

	public override void OnStateUpdate (Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		if (CompareMovingSpeed) {
			if (PlayerBehaviour.PlayerBehaviourInstance != null && animator.GetFloat ("isMoving") < MovingSpeed) {
				InputManager.DeactiveInputs = true;
			} else if (PlayerBehaviour.PlayerBehaviourInstance == null && animator.GetFloat ("Speed") < MovingSpeed) {
				InputManager.DeactiveInputs = true;
			}
		} else {
			if (!InputManager.DeactiveInputs) {
				InputManager.DeactiveInputs = true;
			}
		}
	}

	public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		InputManager.DeactiveInputs = false;
	}
}
