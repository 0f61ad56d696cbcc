/*
 * Animator state behaviour that raises OnStateEnterEvent when the animator enters the state it is
 * attached to and OnStateExitEvent when it leaves it.
 */
using UnityEngine;

public class AnimatorGameEventTrigger : StateMachineBehaviour
{

	public GameEvent OnStateEnterEvent;

	public GameEvent OnStateExitEvent;


	public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{

		OnStateEnterEvent.Raise();

	}


	public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		OnStateExitEvent.Raise();
	}
}
