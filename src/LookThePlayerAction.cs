/*
 * While the Target is alive, moves the Target itself to the controller's height plus YOffSet,
 * keeping the Target's x and z.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "PluggableAI/Actions/LookThePlayer")]
public class LookThePlayerAction : AIAction
{
    public float YOffSet;

    private Vector3 LookedPosition;

	public override void Act(StateController m_Controller)
	{
		LookThePlayer(m_Controller);
	}

	public void LookThePlayer(StateController m_Controller)
	{
        // A dead Target is left where it is.
        if(!m_Controller.Target.GetComponent<Health>().Dead)
        {
            LookedPosition = m_Controller.Target.position;
            LookedPosition.y = m_Controller.transform.position.y + YOffSet;
            m_Controller.Target.position = LookedPosition;
        }
	}
}
