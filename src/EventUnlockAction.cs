/*
 * Each Act asks GameManagerScript to unlock the event from UnlockableEntry. A StateController
 * whose CheckEventBeforeReset is set and whose assigned event is this one then skips ResetAI.
 */
using UnityEngine;

[CreateAssetMenuAttribute(menuName = "PluggableAI/Actions/EventUnlock")]
public class EventUnlockAction : AIAction
{
    public DreamUnlockableEntry UnlockableEntry;

    public override void Act(StateController m_Controller)
    {
        EventUnlock(m_Controller);
    }

    public void EventUnlock(StateController m_Controller)
    {
        GameManagerScript.Instant.UnlockEvent(UnlockableEntry.GetEvent(), true);
    }
}
