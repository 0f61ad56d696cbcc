/*
 * Invokes the controller's UnityEvent at index EventNumber each time the action runs; the index
 * must lie within MyUnityEvents.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "PluggableAI/Actions/UnityEvent")]
public class UnityEventAction : AIAction
{
    public int EventNumber;

    public override void Act(StateController m_Controller)
    {
        StartUnityEvent(m_Controller);
    }

    public void StartUnityEvent(StateController m_Controller)
    {
        m_Controller.MyUnityEvents[EventNumber].Invoke();
    }
}
