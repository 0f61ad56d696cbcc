/*
 * Opens the roof door once the Rusty Key item has been used on it. Interact switches off
 * interactionTrigger while a choice is pending. It then opens straight away if the key was used
 * before, or starts a collectible selection whose results call CorrectItem or IncorrectItem.
 */
using UnityEngine;
using TriggerSystem;

public class HeartToRoofDoor : MonoBehaviour
{
    public EventTriggerSystem ev;
    public EventTriggerSystem interactionTrigger;
    public Item RustyKey;

    public AudioTriggerSystem DoorLockedSound;

    public void Interact()
    {
        Debug.Log("<b>Interact with heart roof top door</b>");

        if (GameManagerScript.Instant != null)
        {
            // Disabled before any outcome so the door can't be triggered again mid-selection;
            // IncorrectItem turns it back on, while CorrectItem leaves it off.
            interactionTrigger.enabled = false;
            if (GameManagerScript.Instant.GetCollectibleUsed(RustyKey.name))
            {
                CorrectItem();
            }
            else
            {
                GameManagerScript.Instant.StartCollectibleSelection(RustyKey, CorrectItem, IncorrectItem, null, IncorrectItem, 0, false);
            }
        }

    }

    void CorrectItem()
    {
        // Marking the key used makes later Interact calls skip the selection.
        GameManagerScript.Instant.SetCollectibleUsed(RustyKey.name, true);

        ev.ExecuteOnCall();
    }

    void IncorrectItem()
    {
        Debug.Log("That wasn't the rust key!");
        interactionTrigger.enabled = true;

        DoorLockedSound.Play();
    }

    public void DisableEffects()
    {
        // HamsterController returns early from Update while this flag is set.
        InputManager.DeactivateEffects = true;
    }

    public void EnableEffects()
    {
        InputManager.DeactivateEffects = false;
    }
}
