/*
 * Turns the animator's object by RotationToAdd degrees, in local space, when its state exits.
 */
using UnityEngine;

public class OnAnimationExitTurn : StateMachineBehaviour
{
    public Vector3 RotationToAdd;
    
    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo,int layerIndex)
    {
        animator.transform.Rotate(RotationToAdd);
    }
}
