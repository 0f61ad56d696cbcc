/*
 * Holds horizontal input at zero on entry, on every frame and on exit, so the character cannot be
 * steered during this state or on the frame it ends.
 */
using UnityEngine;

public class UmbrellaInOut : StateMachineBehaviour
{
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        InputManager.LeftX = 0;
    }

    public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        InputManager.LeftX = 0;
    }

    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        InputManager.LeftX = 0;
    }
}
