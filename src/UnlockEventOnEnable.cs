/*
 * Unlocks EventToUnlock's event through the game manager on each enable, passing true.
 */
using UnityEngine;

public class UnlockEventOnEnable : MonoBehaviour
{

    public DreamUnlockableEntry EventToUnlock;

    void OnEnable()
    {
        GameManagerScript.Instant.UnlockEvent( EventToUnlock.GetEvent(), true );
    }
}
