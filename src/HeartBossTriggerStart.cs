/*
 * Starts the heart boss by running trueEvents when the Rusty Key collectible has been obtained.
 */
using UnityEngine;
using TriggerSystem;

public class HeartBossTriggerStart : MonoBehaviour
{
    public EventTriggerSystem trueEvents;
    public bool debug;

    public void Interact()
    {
        if( GameManagerScript.Instant != null )
        {
            if( GameManagerScript.Instant.HasObtainedCollectible("Rusty Key") )
            {
                Debug.Log("Start boss");
                this.trueEvents.ExecuteOnCall();
            }
            else
            {
                Debug.Log("No Rusty Key obtained.");
            }
        }
        else
        {
            Debug.Log("No GameManager insntance available.");
        }

        // This check is separate from the key check, so with debug on and the key obtained,
        // ExecuteOnCall runs twice.
        if( this.debug )
        {
            Debug.Log("Start boss");
            this.trueEvents.ExecuteOnCall();
        }
    }
}
