/*
 * Turns the controller toward a prioritised point, scaling the turn step by ExtraSpeed.
 * GetTargetWithBetterPriority picks the Target if it is within LookRange. Otherwise it picks the
 * first in-range SecondaryTargets entry, and failing that the controller's own position. LookAt
 * then rotates the forward vector toward that point and applies it as the rotation.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "PluggableAI/Actions/LookAtPlayerRotationBust")]
public class LookAtPlayerRotationBustAction : AIAction
{
    public float ExtraSpeed = 1;

    public override void Act(StateController m_Controller)
	{
		LookAt(m_Controller);
	}

    public void LookAt(StateController m_Controller)
    {
        //Rotation around x is not working due to the way Unity's rotate function works so use it to move object up and down, adjusting y rotation accordingly

        Vector3 targetDir = GetTargetWithBetterPriority(m_Controller) - m_Controller.transform.position;
   
        // ExtraSpeed multiplies the step. ExtraSpeed 2 with RotationSpeed 3 at 0.02 s per frame
        // allows 0.12 rad per call.
        float step = m_Controller.MyEnemyStats.RotationSpeed * ExtraSpeed * Time.deltaTime;

        Vector3 newDir = Vector3.RotateTowards(m_Controller.transform.forward, targetDir, step, 0.0f);   

        newDir.y = m_Controller.transform.localPosition.y;

        Debug.DrawRay(m_Controller.transform.position, newDir, Color.red);

        m_Controller.transform.rotation = Quaternion.LookRotation(newDir);
    }

    public Vector3 GetTargetWithBetterPriority(StateController m_Controller)
    {
        // Distances are measured from the controller's transform, and the primary Target is taken
        // whenever it is in range, before any secondary is checked.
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
