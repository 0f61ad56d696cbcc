/*
 * Moves the controller along x only, toward the Target's x, keeping its own y and z. The speed is
 * either the fixed SpeedDeceleration or a value driven by an animator float.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "PluggableAI/Actions/HorizontalChase")]
public class HorizontalChaseAction : AIAction
{
	[Range(0,5)]
	public float SpeedDeceleration;
	public bool UseAnimatorCurve;
	public string AnimatorCurveName;

	private Vector3 m_TargetPosition;

	public override void Act(StateController m_Controller)
	{
		ChaseAction(m_Controller);
	}

	public void ChaseAction(StateController m_Controller)
	{
		m_TargetPosition = m_Controller.transform.position;
		m_TargetPosition.x = m_Controller.Target.position.x;

        if (UseAnimatorCurve)
        {
            // A curve value of zero skips the move for this call.
            if (m_Controller.MyAnimator.GetFloat(AnimatorCurveName) == 0)
            {
                return;
            }

            // The speed argument is the negated product: MovementSpeed 4 and a curve value of 0.5
            // give -2.
            m_Controller.MoveInDirection((m_TargetPosition - m_Controller.transform.position).normalized, -(m_Controller.MyEnemyStats.MovementSpeed * m_Controller.MyAnimator.GetFloat(AnimatorCurveName)));
        }
        else
        {
            m_Controller.MoveInDirection((m_TargetPosition - m_Controller.transform.position).normalized, SpeedDeceleration);
        }
	}
}
