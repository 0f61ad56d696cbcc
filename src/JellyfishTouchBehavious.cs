/*
 * State behaviour whose entry callback is empty, so it has no effect on its state.
 */
using UnityEngine;

public class JellyfishTouchBehavious : StateMachineBehaviour {

	public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        
    }
}
