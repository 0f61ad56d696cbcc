/*
 * An animator state behaviour that writes DeactivateEffects into the shared InputManager flag. It
 * does so on state entry, or on state exit when ExecuteOnStateEnter is cleared.
 */
using UnityEngine;

public class SetDeactivateEffects : StateMachineBehaviour
{
    public bool DeactivateEffects = true;
    public bool ExecuteOnStateEnter = true;


    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (ExecuteOnStateEnter)
        {
            InputManager.DeactivateEffects = DeactivateEffects;
        }
    }

    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (!ExecuteOnStateEnter)
        {
            InputManager.DeactivateEffects = DeactivateEffects;
        }
    }
}
