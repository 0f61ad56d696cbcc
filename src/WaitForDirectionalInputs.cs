/*
 * Waits in a state until horizontal input is non-zero, then fires the trigger called Name. Inputs
 * are cleared on entry and after every frame's check, whether or not the trigger fired.
 */
using UnityEngine;

public class WaitForDirectionalInputs : StateMachineBehaviour
{
    public string Name;
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        InputManager.ResetInputs();
    }

    public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (InputManager.LeftX != 0)
        {
            animator.SetTrigger(Name);
        }
        InputManager.ResetInputs();
    }
}
