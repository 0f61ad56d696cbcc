/*
 * Chases along the NavMesh. It picks Target, or with UseMultipleTargets the highest-priority
 * target in look range, and asks the controller for the next path corner toward it. That corner is
 * flattened to the controller's height, the controller moves toward it through MoveInDirection,
 * and its facing turns toward it at the stats' RotationSpeed.
 */
using UnityEngine;

[CreateAssetMenuAttribute(menuName = "PluggableAI/Actions/ChaseWithNavMesh")]
public class ChaseWithNavMeshAction : AIAction
{
    [Range(-5, 5)]
    public float SpeedDeceleration;
    
    Vector3 m_TargetPosition;
    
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

        // Uses the first turn of the path rather than the end point. The y value is then replaced
        // so that the move and the turn stay level.
        m_TargetPosition = m_Controller.GetNextNavMeshWayPoint(m_TargetPosition, true);
        m_TargetPosition.y = m_Controller.transform.position.y;

        m_Controller.MoveInDirection((m_TargetPosition - m_Controller.transform.position).normalized, SpeedDeceleration);
        
        Vector3 targetDir = m_TargetPosition - m_Controller.transform.position;
        // RotateTowards treats step as radians, so RotationSpeed is the number of radians per
        // second the facing may turn.
        float step = m_Controller.MyEnemyStats.RotationSpeed * Time.deltaTime;
        Vector3 newDir = Vector3.RotateTowards(m_Controller.transform.forward, targetDir, step, 0.0f);
        // Zeroes the direction's y so the facing stays horizontal.
        newDir.y = 0f;

        Debug.DrawRay(m_Controller.transform.position, newDir, Color.red);

        m_Controller.transform.rotation = Quaternion.LookRotation(newDir);
    }

    /// <summary>
    /// Checks Target first, then SecondaryTargets in array order, and takes the first one within
    /// LookRange. When none is in range, it returns the controller's own position.
    /// </summary>
    public Vector3 GetTargetWithBetterPriority(StateController m_Controller)
    {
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

        return m_Controller.transform.position;
    }
}
