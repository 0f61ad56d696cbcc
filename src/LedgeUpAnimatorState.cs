/*
 * Places the player at fixed points around a ledge climb. It puts the player at StartingPosition
 * on entry and, unless the player died during the state, at TargetPosition with TargetRotation on
 * exit. The rotation is forced on every frame, and a rigidbody that uses Unity gravity is made
 * kinematic for the duration. Exit also clears the Umbrella and Fall bools and re-enables movement
 * and falling.
 */
using UnityEngine;

/// <summary>
/// Script to control the animação state.
/// </summary>
public class LedgeUpAnimatorState : StateMachineBehaviour
{
    public Vector3 TargetPosition;         // The ledge up target position(local).
    public Vector3 TargetRotation;         // The ledge up target rotation(local).
    public Vector3 StartingPosition;       // The ledge up starting position(local).
	private bool m_AlreadyDead = false;
    /// <summary>
    /// Records that entry made the rigidbody kinematic, so exit only undoes a change it made.
    /// </summary>
    private bool m_UsingUnityGravity = false;

    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (PlayerBehaviour.PlayerBehaviourInstance.MyRigidbody.useGravity)
        {
            PlayerBehaviour.PlayerBehaviourInstance.MyRigidbody.isKinematic = true;
            m_UsingUnityGravity = true;
        }
        PlayerBehaviour.PlayerBehaviourInstance.transform.position = StartingPosition;
    }

	override public void OnStateUpdate (Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		if (PlayerBehaviour.PlayerBehaviourInstance.MyHealth.Dead) {
			m_AlreadyDead = true;
		}
		animator.transform.eulerAngles = TargetRotation;
	}

	override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		animator.GetComponent<LedgeClimb> ().UseIK = false;
		// If the player died mid-climb, the final snap is skipped and the death flag is reset for
		// the next visit.
		if (!m_AlreadyDead) {			
			animator.transform.eulerAngles = TargetRotation;
			PlayerBehaviour.PlayerBehaviourInstance.transform.position = TargetPosition;
		}else{			
			m_AlreadyDead = false;
		}

        animator.SetBool("Umbrella", false);
        animator.SetBool("Fall", false);
        PlayerBehaviour.PlayerBehaviourInstance.MyController.DisableMovements = false;
        PlayerBehaviour.PlayerBehaviourInstance.DisableMovements = false;
        PlayerBehaviour.PlayerBehaviourInstance.AbleToFall = true;
        if(m_UsingUnityGravity)
        PlayerBehaviour.PlayerBehaviourInstance.MyRigidbody.isKinematic = false;
    }
}
