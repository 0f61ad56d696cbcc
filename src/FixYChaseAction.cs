/*
 * Steers the controller toward a target on a level plane. Chase picks the primary Target, or, when
 * UseMultipleTargets is set, the first target found within look range. It flattens that point to
 * the controller's own height and passes the unit direction and SpeedDeceleration to
 * MoveInDirection.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "PluggableAI/Actions/FixYChase")]
public class FixYChaseAction : AIAction
{
	[Range(-5,5)]
	public float SpeedDeceleration;

	private Vector3 m_TargetPosition;

	public override void Act(StateController m_Controller)
	{
		Chase(m_Controller);
	}

	public void Chase(StateController m_Controller)
	{
        if (m_Controller.UseMultipleTargets)
        {
            m_TargetPosition = GetTargetWithBetterPriority(m_Controller);
        }
        else
        {
            m_TargetPosition = m_Controller.Target.position;
        }
        
		// Copying the controller's height zeroes the vertical part of the direction, so the
		// movement stays horizontal.
		m_TargetPosition.y = m_Controller.transform.position.y;

		m_Controller.MoveInDirection((m_TargetPosition - m_Controller.transform.position).normalized,SpeedDeceleration);
	}

    public Vector3 GetTargetWithBetterPriority(StateController m_Controller)
    {
        // The primary Target is taken whenever it is in range, before any secondary is checked.
        // After that, the secondaries are tried in array order.
        if (Vector3.Distance(m_Controller.transform.position, m_Controller.Target.position) <= m_Controller.MyEnemyStats.LookRange)
        {
            return m_Controller.Target.position;
        }

        for (int i = 0; i < m_Controller.SecondaryTargets.Length; i++)
        {
            if (Vector3.Distance(m_Controller.transform.position, m_Controller.SecondaryTargets[i].position) <= m_Controller.MyEnemyStats.LookRange)
            {
                return m_Controller.SecondaryTargets[i].position;
            }
        }
        // When no target is in LookRange, the controller's own position comes back. The difference
        // is then a zero vector, and its normalized value is also zero.
        return m_Controller.transform.position;
    }

}
