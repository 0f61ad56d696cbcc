/*
 * Handles the secret between the Heart_Main and Heart_Rooftop scenes. In Heart_Main, Start enables
 * this object's collider only with at least five jellyfish collected. There, Interact unlocks
 * STREET_SECRET_TRIGGER with six or more; otherwise the player shakes their head. On the rooftop,
 * Start hides TeleportObj until that event is unlocked, and Interact plays the success sound and
 * events once. Debugging bypasses the unlock checks and lets the rooftop branch match the active
 * scene name.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using TriggerSystem;
using static DreamUnlockables;

public class HeartSecretLevelHelper : MonoBehaviour
{
    public AudioTriggerSystem SuccessSound;
    public EventTriggerSystem OnSuccessEvents;

    [Header("Heart_RoofTop setup")]
    public GameObject TeleportObj;
    private bool Interacting;

    [Tooltip("Turn this on to call the success events in any case.")]
    public bool Debugging;

    private void Start()
    {
        if (GameManagerScript.Instant.CurrentSceneName == "Heart_Rooftop" ||
            (Debugging && SceneManager.GetActiveScene().name == "Heart_Rooftop"))
        {
            if (!GameManagerScript.Instant.HasUnlockedEvent<StreetEvent>(StreetEvent.STREET_SECRET_TRIGGER) && !Debugging)
            {
                if (TeleportObj != null)
                {
                    Debug.Log("<b>SET TELEPORTER INACTIVE</b>");
                    this.TeleportObj.SetActive(false);
                }
            }
        }
        else if (GameManagerScript.Instant.CurrentSceneName == "Heart_Main")
        {
            int collected = GameManagerScript.Instant.JellyfishObtained.ObtainedItemList.Count;
            Debug.Log("Jelly fishes collected: " + collected);
            // Five enables the collider, but Interact needs more than five, so with exactly five
            // the interaction gives the head shake.
            if (collected < 5)
            {
                GetComponent<Collider>().enabled = false;
            }
            else
            {
                GetComponent<Collider>().enabled = true;
            }
        }
    }

    public void Interact()
    {
        if(GameManagerScript.Instant != null)
        {
            if (GameManagerScript.Instant.CurrentSceneName == "Heart_Main")
            {
                Debug.Log("Secret trigger Heart_Main");

                int saveSlot = GameManagerScript.Instant.CurrentSaveSlot;

                int jfCount = GameManagerScript.Instant.JellyfishObtained.ObtainedItemList.Count;

                Debug.Log("Available JF: 6(6) Collected JF: " + jfCount + " done: " + (jfCount == 6));

                if (jfCount > 5)
                {
                    Debug.Log("Unlock secret trigger event");
                    GameManagerScript.Instant.UnlockEvent<StreetEvent>(StreetEvent.STREET_SECRET_TRIGGER, false);

                    if (SuccessSound != null)
                        SuccessSound.Play();
                    if (OnSuccessEvents != null)
                        OnSuccessEvents.ExecuteOnCall();
                }
                else
                {
                    PlayerBehaviour.PlayerBehaviourInstance.Anim.Play("ShakeHeadNo");
                }
            }
            else if (GameManagerScript.Instant.CurrentSceneName == "Heart_Rooftop" ||
                     (Debugging && SceneManager.GetActiveScene().name == "Heart_Rooftop"))
            {
                if (GameManagerScript.Instant.HasUnlockedEvent<StreetEvent>(StreetEvent.STREET_SECRET_TRIGGER) || this.Debugging)
                {
                    // Interacting is only ever set to true, so the rooftop success runs at most
                    // once per instance.
                    if (!Interacting)
                    {
                        this.Interacting = true;

                        if (SuccessSound != null)
                            SuccessSound.Play();
                        if (OnSuccessEvents != null)
                            OnSuccessEvents.ExecuteOnCall();
                    }
                }
            }
        }
    }
}
