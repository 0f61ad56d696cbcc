/*
 * Moves the controller along its own facing on each call. SpeedDeceleration, limited to -100..100
 * in the inspector, goes to MoveInDirection unchanged.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "PluggableAI/Actions/MoveForward")]
public class MoveForwardAction : AIAction
{
    [Range(-100, 100)]
    public float SpeedDeceleration;

    private Vector3 m_TargetPosition;

    public override void Act(StateController m_Controller)
    {
        Chase(m_Controller);
    }

    public void Chase(StateController m_Controller)
    {
        m_Controller.MoveInDirection(m_Controller.transform.forward, SpeedDeceleration);
    }
}
