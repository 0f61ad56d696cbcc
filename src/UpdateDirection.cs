/*
 * Sets the "Direction" float from the character's facing on entry, then calls PlayerBehaviour's
 * turn routine every frame. Y rotation above 90 degrees gives -1, otherwise 1; eulerAngles.y lies
 * in 0–360, so 270 gives -1 and 0 gives 1.
 */
using UnityEngine;

public class UpdateDirection : StateMachineBehaviour
{
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (animator.transform.eulerAngles.y > 90)
        {
            animator.SetFloat("Direction", -1);
        }
        else
        {
            animator.SetFloat("Direction", 1);
        }
    }

    public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        PlayerBehaviour.PlayerBehaviourInstance.TurnLeftFuncion();
    }
}
