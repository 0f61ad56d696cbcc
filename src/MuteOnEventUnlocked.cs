/*
 * On each enable, sets every AudioSource on this GameObject to zero volume if MyUnlockable's event
 * is unlocked; their play state is left unchanged.
 */
using UnityEngine;

public class MuteOnEventUnlocked : MonoBehaviour
{

    public DreamUnlockableEntry MyUnlockable;

    void OnEnable()
    {
        if ( GameManagerScript.Instant.HasUnlockedEvent( MyUnlockable.GetEvent() ) )
        {
            AudioSource[] audioSources = GetComponents<AudioSource>();
            if ( audioSources != null )
            {
                foreach ( var source in audioSources )
                {
                    source.volume = 0;
                }
            }
        }
    }
}
