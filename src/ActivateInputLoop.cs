/*
 * Entering this animator state sets the static StartHandler.Looping flag to true.
 */
using UnityEngine;

public class ActivateInputLoop : StateMachineBehaviour
{
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        StartHandler.Looping = true;
    }
}
