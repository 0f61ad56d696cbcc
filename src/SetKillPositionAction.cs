/*
 * Teleports the controller next to the Target. It takes the Target's z, keeps its own y, and sets
 * x to the Target's x plus an offset that depends on which side the Target is on.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "PluggableAI/Actions/SetKillPositionAction")]
public class SetKillPositionAction : AIAction
{
	private Vector3 m_TargetPosition;
    public float leftOffSet;
    public float RightOffSet;

	public override void Act(StateController m_Controller)
	{
		KillAction(m_Controller);
	}

	public void KillAction(StateController m_Controller)
	{
		m_TargetPosition = m_Controller.transform.position;
		// A Target to the left of the controller gets RightOffSet: a Target at x 5 and a
		// controller at x 8 give 5 + RightOffSet.
		m_TargetPosition.x = m_Controller.Target.position.x + (m_Controller.Target.position.x < m_Controller.transform.position.x ? RightOffSet : leftOffSet);
		m_TargetPosition.z = m_Controller.Target.position.z;

		m_Controller.transform.position = m_TargetPosition;
	}

}
