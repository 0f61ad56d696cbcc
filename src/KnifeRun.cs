/*
 * Blocks player input and drives the movement axes itself during a knife run. On entry it records
 * the current stick input (3D) or a facing sign taken from the Y rotation (2D). Each update writes
 * that value, scaled by Speed, into InputManager.
 */
using UnityEngine;
/// <summary>
/// Animation controller special case -> Knife Run
/// </summary>
public class KnifeRun : StateMachineBehaviour
{

	#region ========== Variables ==========

	public float Speed = 2f;
	public ScriptableBoolean ResetInputsOnExit;

	float m_Direction;
	bool m_Movement3D;
	Vector2 m_InitialInputs;

	#endregion

	#region ========== Methods ==========
		
	public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		if (PlayerBehaviour.PlayerBehaviourInstance.ThreeDimensions) {
			m_Movement3D = true;
			m_InitialInputs = new Vector2 (InputManager.LeftX, InputManager.LeftY);
		} else {
			m_Movement3D = false;
			// Angles up to 180 give +1 and larger ones give -1; for example, 90 gives 1 and 270
			// gives -1.
			m_Direction = animator.transform.eulerAngles.y <= 180f ? 1f : -1f;			
		}

		InputManager.DeactiveInputs = true;
	}

	public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		if (!m_Movement3D) {
			InputManager.LeftX = m_Direction * Speed;
		} else {
			InputManager.LeftX = m_InitialInputs.x * Speed;
			InputManager.LeftY = m_InitialInputs.y * Speed;
		}
	}

	public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		// While input is forced or the player is dead, exit returns early. Input stays blocked and
		// ResetInputsOnExit is not touched.
		if (PlayerInput.Instance.ForceInput || PlayerBehaviour.PlayerBehaviourInstance.MyHealth.Dead)
			return;

		InputManager.DeactiveInputs = false;
		if (ResetInputsOnExit.MyValue)
		{
			InputManager.ResetInputs();
		}
		ResetInputsOnExit.MyValue = false;
	}
	#endregion
}
