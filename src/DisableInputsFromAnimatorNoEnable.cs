using UnityEngine;

/// <summary>
/// Script to disable inputs from animator evalutates all the time
/// </summary>
public class DisableInputsFromAnimatorNoEnable : StateMachineBehaviour
{
	/// <summary>
	/// Blocks input on enter and keeps it blocked; exit leaves it blocked, so another state must
	/// clear it.
	/// </summary>
	public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		InputManager.DeactiveInputs = true;
	}

	public override void OnStateUpdate (Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		if (!InputManager.DeactiveInputs) {						
			InputManager.DeactiveInputs = true;
		}
	}

	public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
	}
}
