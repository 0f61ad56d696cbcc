/*
 * Whenever this object is enabled and MyUnlockable's event is already unlocked, snaps ObjectToMove
 * onto DestinationTransform's position, rotation and/or scale, as each Use flag allows.
 */
using UnityEngine;

public class MoveOnEventUnlocked : MonoBehaviour
{
    public DreamUnlockableEntry MyUnlockable;

    public Transform ObjectToMove;

    public Transform DestinationTransform;

    public bool UsePosition = true;

    public bool UseRotation;

    public bool UseScale;

    void OnEnable()
    {
        if ( GameManagerScript.Instant.HasUnlockedEvent( MyUnlockable.GetEvent() ) )
        {
            if ( UsePosition )
            {
                ObjectToMove.position = DestinationTransform.position;
            }

            if ( UseRotation )
            {
                ObjectToMove.rotation = DestinationTransform.rotation;
            }

            if ( UseScale )
            {
                // Copies localScale, not world scale, so the visible size also depends on each
                // object's parent.
                ObjectToMove.localScale = DestinationTransform.localScale;
            }
        }    
    }
}
