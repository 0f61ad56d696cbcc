/*
 * Hides this object each time it is enabled while MyUnlockable's event is already unlocked.
 */
using UnityEngine;

public class DeactivateOnEventUnlock : MonoBehaviour
{
    public DreamUnlockableEntry MyUnlockable;

    private void OnEnable()
    {
        if(GameManagerScript.Instant.HasUnlockedEvent(MyUnlockable.GetEvent()) == true)
        {
            gameObject.SetActive(false);
        }
    }
}
