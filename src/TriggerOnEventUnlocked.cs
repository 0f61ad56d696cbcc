/*
 * On each enable, invokes EventsToTrigger only if the game manager reports MyUnlockable's event as
 * already unlocked.
 */
using UnityEngine;
using UnityEngine.Events;

public class TriggerOnEventUnlocked : MonoBehaviour
{
    public DreamUnlockableEntry MyUnlockable;
    public UnityEvent EventsToTrigger;

    void OnEnable()
    {
        if ( GameManagerScript.Instant.HasUnlockedEvent( MyUnlockable.GetEvent() ) )
        {
            EventsToTrigger.Invoke();
        }
    }
}
