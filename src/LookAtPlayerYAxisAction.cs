/*
 * Turns the controller about the vertical axis only, toward a prioritised point.
 * GetTargetWithBetterPriority chooses the Target, then the first in-range secondary, then the
 * controller's own position. LookAt steps the forward vector toward that point and copies only the
 * yaw of the result into the transform.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "PluggableAI/Actions/LookAtPlayerYAxis")]
public class LookAtPlayerYAxisAction : AIAction
{
	public override void Act(StateController m_Controller)
	{
		LookAt(m_Controller);
	}

    public void LookAt(StateController m_Controller)
    {
        //Rotation around x is not working due to the way Unity's rotate function works so use it to move object up and down, adjusting y rotation accordingly

        Vector3 targetDir = GetTargetWithBetterPriority(m_Controller) - m_Controller.transform.position;
     
        float step = m_Controller.MyEnemyStats.RotationSpeed * Time.deltaTime;

        Vector3 newDir = Vector3.RotateTowards(m_Controller.transform.forward, targetDir, step, 0.0f);
      
        newDir.y = m_Controller.transform.localPosition.y;

        Debug.DrawRay(m_Controller.transform.position, newDir, Color.red);

        // Only the y Euler angle is replaced. The x and z angles come from the current rotation,
        // so any pitch or roll set elsewhere is kept.
        m_Controller.transform.eulerAngles = new Vector3(m_Controller.transform.rotation.eulerAngles.x, Quaternion.LookRotation(newDir).eulerAngles.y, m_Controller.transform.rotation.eulerAngles.z);
    }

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
        // Returning its own position makes the target direction zero when nothing is within
        // LookRange.
        return m_Controller.transform.position;
    }
}
