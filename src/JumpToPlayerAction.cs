/*
 * Launches the controller at the Target with a single impulse on its Rigidbody. The two properties
 * only expose JumpForce and JumpHeight.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "PluggableAI/Actions/JumpToPlayer")]
public class JumpToPlayerAction : AIAction
{
	private Vector3 JumpVec;

    public float JumpForce = 2;
    public float JumpHeight = 2;

    public float JumpForceField { get { return JumpForce; } set { JumpForce = value; } }
    public float JumpHeightField { get { return JumpHeight; } set { JumpHeight = value; } }

	public override void Act(StateController m_Controller)
	{
		JumpToPlayer(m_Controller);
	}

	public void JumpToPlayer(StateController m_Controller)
	{
		JumpVec = m_Controller.Target.position - m_Controller.transform.position;
        JumpVec.y += JumpHeight;
        // The impulse is the offset to the target, raised by JumpHeight, times JumpForce. A target
        // 3 units along x, with height 2 and force 2, gives (6, 4, 0).
        m_Controller.MyRigidbody.AddForce(JumpVec * JumpForce, ForceMode.Impulse);
	}
}
