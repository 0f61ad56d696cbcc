/*
 * Blocks input while a root-motion state plays. On exit it moves the parent object named Player to
 * where the animated first child ended up. Unlike the local-space version, it copies the child's
 * world position and rotation onto the parent. It then zeroes the child's local position and
 * rotation.
 */
using UnityEngine;

/// <summary>
/// Script to disable inputs from animator
/// </summary>
public class DisableInputsFromAnimatorRootMotionPlayerbehaviour : StateMachineBehaviour
{
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        InputManager.DeactiveInputs = true;
    }

    public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (!InputManager.DeactiveInputs)
        {
            InputManager.DeactiveInputs = true;
        }
    }

    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        InputManager.DeactiveInputs = true;
        GameObject PlayerFather = GameObject.Find("Player");
        Animator ChildAnimat = PlayerFather.transform.GetChild(0).GetComponent<Animator>();
        Quaternion rot = Quaternion.AngleAxis(PlayerFather.transform.localEulerAngles.y, Vector3.up);
        Vector3 pos = rot * ChildAnimat.transform.position;
               
        PlayerFather.transform.position += pos;
        PlayerFather.transform.position = new Vector3(PlayerFather.transform.position.x, PlayerFather.transform.position.y, PlayerFather.transform.position.z);
        PlayerFather.transform.position = ChildAnimat.transform.position;                       
        // The parent takes the child's world rotation, and the child's local rotation is then set
        // to identity. The child's final world rotation therefore equals the one it had before the
        // transfer.
        PlayerFather.transform.rotation = ChildAnimat.transform.rotation;
        ChildAnimat.transform.localRotation = Quaternion.identity;

        ChildAnimat.applyRootMotion = false;

        ChildAnimat.transform.localPosition = new Vector3(0, 0, 0);

        animator.applyRootMotion = false;
        // Only DeactiveInputs is cleared here. InputManager.DisableMovements is left unchanged.
        InputManager.DeactiveInputs = false;

    }
}
