using UnityEngine;

[CreateAssetMenu(menuName = "PluggableAI/Actions/LookAtPlayer")]
public class LookAtPlayerAction : AIAction
{
	public override void Act(StateController m_Controller)
	{
		LookAt(m_Controller);
	}

    public void LookAt(StateController m_Controller)
    {
        //Rotation around x is not working due to the way Unity's rotate function works so use it to move object up and down, adjusting y rotation accordingly

        Vector3 targetDir = GetTargetWithBetterPriority(m_Controller) - m_Controller.transform.position;

        Debug.DrawRay(m_Controller.transform.position, targetDir, Color.blue ,0.5f);

        float step = m_Controller.MyEnemyStats.RotationSpeed * Time.deltaTime;

        Vector3 newDir = Vector3.RotateTowards(m_Controller.transform.forward, targetDir, step, 0.0f);

        Debug.DrawRay(m_Controller.transform.position, newDir, Color.yellow, 0.5f);

        // Zeroes the direction's y so the facing stays horizontal.
        newDir.y = 0f;

        Debug.DrawRay(m_Controller.transform.position, newDir, Color.red);

        m_Controller.transform.rotation = Quaternion.LookRotation(newDir);
    }

    public Vector3 GetTargetWithBetterPriority(StateController m_Controller)
    {
        // Range is measured from Eyes here, while the other look actions measure from the
        // transform.
        if(Vector3.Distance(m_Controller.Eyes.position,m_Controller.Target.position) <= m_Controller.MyEnemyStats.LookRange)
        {
            return m_Controller.Target.position;
        }

        // Secondary targets are checked in array order and the first in range wins.
        for (int i = 0; i < m_Controller.SecondaryTargets.Length; i++)
        {
            if(Vector3.Distance(m_Controller.Eyes.position, m_Controller.SecondaryTargets[i].position) <= m_Controller.MyEnemyStats.LookRange)
            {
                return m_Controller.SecondaryTargets[i].position;
            }
        }
        // Returning its own position gives a zero direction, which LookRotation cannot use to face
        // anything.
        return m_Controller.transform.position;
    }
}
