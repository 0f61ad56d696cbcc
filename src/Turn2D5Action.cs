/*
 * Turns the controller toward its target along the x axis only. The aim point keeps the
 * controller's own y and z, so the turn ignores the target's height and depth. Each call rotates
 * by at most RotationSpeed times the frame time, in radians.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "PluggableAI/Actions/Turn2D5")]
public class Turn2D5Action : AIAction
{
    private Vector3 m_Direction;

    public override void Act(StateController m_Controller)
    {
        LookDirection(m_Controller);
    }

    public void LookDirection(StateController m_Controller)
    {
        m_Direction = m_Controller.transform.position;
        m_Direction.x = m_Controller.Target.position.x;

        Vector3 targetDir = m_Direction - m_Controller.transform.position;

        float step = m_Controller.MyEnemyStats.RotationSpeed * Time.deltaTime;

        Vector3 newDir = Vector3.RotateTowards(m_Controller.transform.forward, targetDir, step, 0.0f);

        Debug.DrawRay(m_Controller.transform.position, newDir, Color.red);
        // Calculate a rotation a step closer to the target and applies rotation to this object
        m_Controller.transform.rotation = Quaternion.LookRotation(newDir);

    }
}
