/*
 * Pins the animated body to the parent transform plus a fixed offset during the IK pass of its
 * state. The parent is cached on entry, so OnStateIK depends on OnStateEnter having run first.
 */
using UnityEngine;

/// <summary>
/// Animation Controller
/// </summary>
public class FollowAnimation : StateMachineBehaviour
{
    #region ========== Variables ==========

    public Vector3 m_OffSetPosition = Vector3.zero;
    [Range(0.001f, 100f)]
    public float AadditionalJumpSpeed;

    private Transform m_Player;
    private PlayerBehaviour m_PlayerBehaviour;

    private Vector3 m_LastBodyPosition = Vector3.zero;

    #endregion


    #region ========== Methods ==========

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        m_Player = animator.transform.parent.GetComponent<Transform>();
        m_PlayerBehaviour = m_Player.GetComponent<PlayerBehaviour>();
    }

    public override void OnStateIK(Animator animator, AnimatorStateInfo animatorStateInfo, int layerIndex)
    {
        // Unity calls this only on layers with IK Pass enabled. For example, a parent at (0,1,0)
        // with offset (0,0.5,0) puts the body at (0,1.5,0).
        animator.bodyPosition = m_Player.position + m_OffSetPosition;
    }


    #endregion
}
