/*
 * Lets a pushed-back animation move the body, then moves the parent object to where the body
 * ended. While the state runs, inputs are held off each frame and the camera target follows the
 * body on x only. On exit the parent takes the body's x, and its z too when Use3D is set, and the
 * camera target's local offset is put back.
 */
using UnityEngine;

public class PushedBackAnimation : StateMachineBehaviour
{
    private Vector3 m_FinalPosition;
    private Vector3 m_CameraTagetStartPosition;
    private Vector3 m_CameraTagetPosition;
    private Transform m_CameraTargetTransform;
    public bool Use3D;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        m_CameraTargetTransform = animator.transform.Find("PlayerCameraTarget");
        // Saved so exit can return the camera target to its usual offset after the parent has been
        // moved.
        m_CameraTagetStartPosition = m_CameraTargetTransform.localPosition;

        InputManager.DeactiveInputs = true;
        InputManager.ResetInputs();
    }

    public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // Only x follows the animated body; y and z of the camera target stay put.
        m_CameraTagetPosition = m_CameraTargetTransform.position;
        m_CameraTagetPosition.x = animator.bodyPosition.x;
        m_CameraTargetTransform.position = m_CameraTagetPosition;

        // Repeated every frame so inputs stay off for the whole state.
        InputManager.DeactiveInputs = true;
        InputManager.ResetInputs();
    }

    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {        
        // The parent keeps its own y, so height is never taken from the animation.
        m_FinalPosition = animator.transform.parent.GetComponent<Transform>().position;
        m_FinalPosition.x = animator.bodyPosition.x;
        if(Use3D == true)
        {
            m_FinalPosition.z = animator.bodyPosition.z;
        }
        animator.transform.parent.GetComponent<Transform>().position = m_FinalPosition;
        // Run after the parent has moved, so the restored local offset applies at the new spot.
        m_CameraTargetTransform.localPosition = m_CameraTagetStartPosition;
        InputManager.DeactiveInputs = false;

    }

}
