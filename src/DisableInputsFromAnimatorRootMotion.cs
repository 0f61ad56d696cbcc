/*
 * Blocks input during a root-motion state. On exit it moves the offset built up by the animated
 * first child onto the parent object named Player. The child's local offset is turned by the
 * parent's yaw and added to the parent, its local angles are added to the parent's, and the child
 * is then zeroed.
 */
using UnityEngine;

/// <summary>
/// Script to disable inputs from animator
/// </summary>
public class DisableInputsFromAnimatorRootMotion : StateMachineBehaviour
{
    /// <summary>
    /// The fixed local height the Player object is snapped to on exit. It replaces whatever Y the
    /// added offset produced.
    /// </summary>
    public float BasePlayerY = -0.9996f;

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
        Vector3 pos = rot * ChildAnimat.transform.localPosition;

        PlayerFather.transform.localPosition += pos;
        PlayerFather.transform.localPosition = new Vector3 (PlayerFather.transform.localPosition.x, BasePlayerY, PlayerFather.transform.localPosition.z);
        PlayerFather.transform.localEulerAngles += ChildAnimat.transform.localEulerAngles;

        ChildAnimat.applyRootMotion = false;

        ChildAnimat.transform.localPosition = new Vector3(0, 0, 0);
        ChildAnimat.transform.localEulerAngles = new Vector3(0, 0, 0);

        animator.applyRootMotion = false;
        // Both input flags are cleared only after the transform transfer, so control resumes from
        // the corrected pose.
        InputManager.DeactiveInputs = false;
        InputManager.DisableMovements = false;
    }
}
