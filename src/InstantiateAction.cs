/*
 * Each Act call creates a new copy of ObjectToInstatiate at the controller's position plus the
 * world-space PositionOffSet, with identity rotation.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "PluggableAI/Actions/Instantiate")]
public class InstantiateAction : AIAction
{
	public Vector3 PositionOffSet;
	public GameObject ObjectToInstatiate;

	public override void Act(StateController m_Controller)
	{
		InstantiateSomething(m_Controller);
	}

	public void InstantiateSomething(StateController m_Controller)
	{
		Instantiate(ObjectToInstatiate, m_Controller.transform.position + PositionOffSet, Quaternion.identity);
	}
}
