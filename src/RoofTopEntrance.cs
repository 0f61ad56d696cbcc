/*
 * Gates entry to the mall rooftop behind a collectible item. Until the rooftop event is unlocked,
 * EnterRoofTop opens the collectible selection and Update polls until it finishes, comparing the
 * chosen item's name with requiredItemName. A match unlocks the event, marks the item used, saves
 * the player's position and camera setup and loads the rooftop scene; anything else plays the fail
 * sound. Once unlocked, EnterRoofTop skips the selection and loads the scene directly, also saving
 * spawn info for the main mall sub-level.
 */
using System.Collections.Generic;
using UnityEngine;

public class RoofTopEntrance : MonoBehaviour
{
    public string requiredItemName;
    /// <summary>
    /// True only while a selection started here is open; Update does nothing otherwise.
    /// </summary>
    private bool MenuOpen;
    public CharacterController3D player;
    public AudioTrigger successAudio;
    public AudioTrigger failAudio;
    public Camera3dSetup cameraSetupToSave;

    public void EnterRoofTop()
    {
        MenuOpen = false;
        if(!GameManagerScript.Instant.HasUnlockedEvent(DreamUnlockables.MallEvent.MALL_OPEN_ROOFTOP))
        {
            MenuOpen = true;
            GameManagerScript.Instant.StartCollectibleSelection(GameManagerScript.Instant.GetItemFromName(requiredItemName), CorrectCallback);
        }
        else
        {
            // Expects a scene object named "Main Camera"; its local position and rotation are
            // saved with the camera setup.
            GameObject mainCam = GameObject.Find("Main Camera");
            GameManagerScript.Instant.LoadNewScene("Mall_RoofTop", 0f, 0f);

            CharacterController3D.SaveMallPosition(player.transform.position, player.transform.localEulerAngles);
            CharacterController3D.SaveCamera3dSetup(cameraSetupToSave, mainCam.transform.localPosition, mainCam.transform.localRotation);
            GameManagerScript.Instant.SavePlayerSpawnInfo(DreamUnlockables.DreamSubLevel.MALL_MAIN, player.transform, mainCam.transform, new List<string>() { "RoofTop" });
            successAudio.Play();
        }
    }

    void CorrectCallback()
    {
        // Handed to the selection as its callback; saves spawn info using the player's transform
        // for both the player and camera arguments.
        GameManagerScript.Instant.SavePlayerSpawnInfo(DreamUnlockables.DreamSubLevel.MALL_MAIN, player.transform, player.transform, new List<string>() { "RoofTop" });
    }
    public void Update()
    {
        if(MenuOpen && GameManagerScript.Instant.HasCollectibleSelectionFinished())
        {
            // Cleared first so the finished selection is handled only once.
            MenuOpen = false;
            Item item = GameManagerScript.Instant.GetFinalSelectedCollectible();
            // No selection (null) counts as a wrong item.
            if(item != null && item.ItemName == requiredItemName)
            {
                GameObject mainCam = GameObject.Find("Main Camera");

                GameManagerScript.Instant.UnlockEvent(DreamUnlockables.MallEvent.MALL_OPEN_ROOFTOP, true);
                GameManagerScript.Instant.SetCollectibleUsed(requiredItemName);
                CharacterController3D.SaveMallPosition(player.transform.position, player.transform.localEulerAngles);
                CharacterController3D.SaveCamera3dSetup(cameraSetupToSave, mainCam.transform.localPosition, mainCam.transform.localRotation);
                GameManagerScript.Instant.LoadNewScene("Mall_RoofTop", 0f, 0f);

                successAudio.Play();
            }
            else
            {
                failAudio.Play();
            }
        }
    }
}
