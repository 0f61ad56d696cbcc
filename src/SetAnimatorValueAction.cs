/*
 * Writes one Animator parameter named MyValueName. MyValueType chooses the setter and which of the
 * typed fields supplies the value.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "PluggableAI/Actions/SetAnimatorValue")]
public class SetAnimatorValueAction : AIAction
{
	public enum ValueType
	{
		Floating, Integer, Boolean ,Trigger
	}

	public ValueType MyValueType;
	public string MyValueName;

	[Header("If Bool")]
	public bool BoolToSet = true;

	[Header("If Int")]
	public int IntToSet = 1;

	[Header("If Float")]
	public float FloatToSet = 1f;

	public override void Act(StateController m_Controller)
	{
		SetValue(m_Controller);
	}

	public void SetValue(StateController m_Controller)
	{
		// Only the field under the matching header is read. For example, Integer sends IntToSet
		// and ignores BoolToSet and FloatToSet.
		switch (MyValueType)
		{
			case ValueType.Boolean:
				m_Controller.MyAnimator.SetBool(MyValueName, BoolToSet);
				break;
			case ValueType.Integer:
				m_Controller.MyAnimator.SetInteger(MyValueName, IntToSet);
				break;
			case ValueType.Floating:
				m_Controller.MyAnimator.SetFloat(MyValueName, FloatToSet);
				break;
			// A trigger carries no value, so none of the typed fields are read.
			case ValueType.Trigger:
				m_Controller.MyAnimator.SetTrigger(MyValueName);
				break;
			default:
				break;
		}
	}
}
