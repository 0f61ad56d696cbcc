/*
 * Turns the controller's forward vector a limited angle per frame toward the Target and applies
 * the result as the new rotation.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "PluggableAI/Actions/LookAt")]
public class LookAtAction : AIAction
{
	public override void Act(StateController m_Controller)
	{
		LookAt(m_Controller);
	}

	public void LookAt(StateController m_Controller)
	{
		Vector3 targetDir = m_Controller.Target.transform.position - m_Controller.transform.position;

		// Vector3.RotateTowards reads this step as radians: RotationSpeed 3 at 0.02 s per frame
		// turns at most 0.06 rad.
		float step = m_Controller.MyEnemyStats.RotationSpeed * Time.deltaTime;

		Vector3 newDir = Vector3.RotateTowards(m_Controller.transform.forward, targetDir, step, 0.0f);
		Debug.DrawRay(m_Controller.transform.position, newDir, Color.red);

		m_Controller.transform.rotation = Quaternion.LookRotation(newDir);
	}
}
