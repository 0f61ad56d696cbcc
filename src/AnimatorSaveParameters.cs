/*
 * Snapshots the float, int and bool parameters of the sibling Animator and restores them after
 * this component is re-enabled. Start builds one slot per parameter and takes the first snapshot.
 * OnDisable takes a fresh snapshot, and OnEnable writes it back from its second call on. Trigger
 * parameters fall to the default case, so they are neither saved nor restored.
 */
using UnityEngine;

public class AnimatorSaveParameters: MonoBehaviour
{
	public class AnimatorSlot
	{
		public AnimatorControllerParameter AnimatorControllerParameter;

		public float FloatValue;

		public int IntValue;

		public bool BoolValue;
	}

	private Animator animator;

	private AnimatorSlot[] m_AnimatorControllerParameters;

	/// <summary>
	/// Skips the restore on the first OnEnable, which Unity runs before Start has created the slots
	/// and found the Animator.
	/// </summary>
	private bool FirstTimeIn = true;

	private void Start()
	{
		animator = GetComponent<Animator>();
		m_AnimatorControllerParameters = new AnimatorSlot[animator.parameterCount];
		for (int i = 0; i < animator.parameterCount; i++)
		{
			m_AnimatorControllerParameters[i] = new AnimatorSlot();
		}
		SaveAllParameters();
	}

	private void OnEnable()
	{
		if (FirstTimeIn)
			FirstTimeIn = false;
		else
			ResetAllParameters();
	}

	private void OnDisable()
	{
		SaveAllParameters();
	}

	/// <summary>
	/// Slots are matched to parameters by position, so this relies on the controller's parameter
	/// list staying the same as at the last save.
	/// </summary>
	public void ResetAllParameters()
	{
		if (animator == null)
			return;
		for (int i = 0; i < animator.parameterCount; i++)
		{
			switch (animator.GetParameter(i).type)
			{
				case AnimatorControllerParameterType.Float:
					animator.SetFloat(animator.GetParameter(i).name, m_AnimatorControllerParameters[i].FloatValue);
					break;
				case AnimatorControllerParameterType.Int:
					animator.SetInteger(animator.GetParameter(i).name, m_AnimatorControllerParameters[i].IntValue);
					break;
				case AnimatorControllerParameterType.Bool:
					animator.SetBool(animator.GetParameter(i).name, m_AnimatorControllerParameters[i].BoolValue);
					break;
				default:
					break;
			}
		}
	}

	/// <summary>
	/// Returns without doing anything until Start has found the Animator.
	/// </summary>
	public void SaveAllParameters()
	{
		if (animator == null)
			return;
		for (int i = 0; i < animator.parameterCount; i++)
		{
			// Stores the parameter description with each value, but only its type is read, and
			// only here.
			m_AnimatorControllerParameters[i].AnimatorControllerParameter = animator.GetParameter(i);
			switch (m_AnimatorControllerParameters[i].AnimatorControllerParameter.type)
			{
				case AnimatorControllerParameterType.Float:
					m_AnimatorControllerParameters[i].FloatValue = animator.GetFloat(animator.GetParameter(i).name);
					break;
				case AnimatorControllerParameterType.Int:
					m_AnimatorControllerParameters[i].IntValue = animator.GetInteger(animator.GetParameter(i).name);
					break;
				case AnimatorControllerParameterType.Bool:
					m_AnimatorControllerParameters[i].BoolValue = animator.GetBool(animator.GetParameter(i).name);
					break;
				default:
					break;
			}
		}
	}

}
