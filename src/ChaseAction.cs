/*
 * Each Act steers the controller straight at Target, or directly away from it when InvertDriection
 * is set, and passes SpeedDeceleration to MoveInDirection, which subtracts it from the movement
 * speed.
 */
using UnityEngine;

[CreateAssetMenuAttribute(menuName = "PluggableAI/Actions/Chase")]
public class ChaseAction : AIAction
{
    /// <summary>
    /// Negative values add speed: with MovementSpeed 3 and -2 here, MoveInDirection moves at 5.
    /// </summary>
    [Range(-5, 5)]
    public float SpeedDeceleration;
    
    Vector3 m_TargetPosition;
    
    public override void Act(StateController m_Controller)
    {
        Chase(m_Controller);
    }

    public void Chase(StateController m_Controller)
    {
        m_TargetPosition = m_Controller.Target.position;

        if (m_Controller.InvertDriection)
        {
            m_Controller.MoveInDirection(-(m_TargetPosition - m_Controller.transform.position).normalized, SpeedDeceleration);
        }
        else
        {
            m_Controller.MoveInDirection((m_TargetPosition - m_Controller.transform.position).normalized, SpeedDeceleration);
        }
    }
}
