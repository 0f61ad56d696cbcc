/*
 * Runs a light-switch event. Each SwitchLight call flips the light state and may roll a random
 * chance to enter the Uboa state instead of the normal on/off swap. The Uboa state hides both
 * light groups, shows the Uboa group, stops the room music, turns off the switch trigger and
 * starts the heartbeat and loop sounds. JumpScare acts only once uboaActive is set: it locks
 * inputs and starts a routine that records the action and unlocks an event. That routine then
 * shows the jumpscare sprite through the game manager's fade images and requests the Room scene.
 */
using static DreamUnlockables;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class UboaEventHandler : MonoBehaviour
{
    public GameObject lightOnGroup;
    public GameObject lightOffGroup;
    public GameObject uboaGroup;
    public AudioTriggerSystem jumpscareSound;
    public GameObject jumpscareScreen;
    public SpriteRenderer jumpscareSprite;
    public ChangeScene sceneChanger;
    public GameObject lightSwitchTrigger;
    public Camera MainCamera;
    public Camera JumpScareCamera;
    /// <summary>
    /// Starts true and is flipped on every SwitchLight call, including the call that enters Uboa.
    /// </summary>
    bool lightOn = true;
    /// <summary>
    /// Set only in the Uboa branch and never cleared here; it gates JumpScare.
    /// </summary>
    bool uboaActive;

    /// <summary>
    /// A percentage: Random.Range(0, 100) returns 0 to 99, so 30 gives a 30-in-100 chance on each
    /// eligible switch.
    /// </summary>
    public int uboaEventChance = 30;
    /// <summary>
    /// Counts down once per SwitchLight call, and the Uboa roll counts only at zero or below.
    /// Starting at 4, the fifth call is the first one that can trigger Uboa.
    /// </summary>
    public int noUboaForTimes = 4;

    /// <summary>
    /// Used by FadeOutJumpScare; it is separate from jumpScareFadeOutSpeed, which JumpscareRoutine
    /// passes to the game manager.
    /// </summary>
    public float JumpScareFadeOutSpeed = 4f;


    /// <summary>
    /// The time to wait until the jump scare is visible.
    /// </summary>
    public float waitUntilShowJumpScare = 0.5f;

    /// <summary>
    /// The fade out speed of the jump scare.
    /// </summary>
    public float jumpScareFadeOutSpeed = 1f;

    /// <summary>
    /// The time to wait until the scene is changed after the jumpscare.
    /// </summary>
    public float waitUntilChangeScene = 1f;


    // IMPORTANT! --- MAKE SURE THAT ---
    // THE COLORS IN THE IMAGE TO SHOW ARE CORRECT IN THE IMAGE IMPORTER SETTINGS!

    [Space]
    [Header("Audio")]
    public SoundFader backgroundMusicFader;
    public AudioTriggerSystem lightOnMusic;
    public AudioTriggerSystem lightOffMusic;
    public AudioTriggerSystem pinokoWriting;
    public AudioTriggerSystem uboaLoop;
    public AudioTriggerSystem uboaScare;
    public AudioTriggerSystem heartIntro;
    public AudioTriggerSystem heartLoop;
    public AudioTriggerSystem scream;
    public AudioTriggerSystem switchOn;
    public AudioTriggerSystem switchOff;

    [Space]
    [Header("Gartenor's Uboa")]
    public bool useSergiosUboa = false;
    public GameObject fog;
    public GameObject blackArea;
    public GameObject uboaLight;
    public GameObject pinoko;

    [Space]
    [Header("Jumpscare setup")]
    /// <summary>
    /// If true, a scream voice audio file is played!
    /// </summary>
    [Tooltip("Plays a scream voice audio file.")]
    public bool useScream = false;


    public void SwitchLight()
    {
        Debug.Log("Switch light");
        if (lightOn)
        {
            lightOn = false;
        }
        else
        {
            lightOn = true;
        }

        int rand = Random.Range(0, 100);
        // A roll is made on every call but only matters once the counter is used up. For example,
        // rand 12 with chance 30 triggers Uboa, while rand 30 does not.
        if (noUboaForTimes <= 0 && rand < uboaEventChance)
        {
            Debug.Log("UBOA!");
            PlayerBehaviour.PlayerBehaviourInstance.Anim.SetFloat("IdleStates", 1.0f);
            switchOff.Play();
            lightOnGroup.SetActive(false);
            lightOffGroup.SetActive(false);
            uboaGroup.SetActive(true);
            uboaActive = true;
            lightSwitchTrigger.SetActive(false);
            pinokoWriting.Stop();
            // The music is stopped both through each trigger and directly on its target source.
            lightOnMusic.Stop();
            lightOnMusic.targetSource.Stop();
            lightOffMusic.Stop();
            lightOffMusic.targetSource.Stop();
            StartCoroutine(HeartBeat());
            uboaLoop.Play();
            if (useSergiosUboa)
            {
                fog.SetActive(false);
                blackArea.SetActive(true);
                uboaLight.SetActive(true);
                pinoko.SetActive(false);
            }
        }
        else if (lightOn)
        {
            Debug.Log("Light ON");
            switchOn.Play();
            lightOnGroup.SetActive(true);
            lightOffGroup.SetActive(false);
            uboaGroup.SetActive(false);
            // Light on fades the background music toward the fader's left side, and light off
            // fades it toward the right.
            backgroundMusicFader.FadeToLeft();
        }
        else
        {
            Debug.Log("Light OFF");
            switchOff.Play();
            lightOnGroup.SetActive(false);
            lightOffGroup.SetActive(true);
            uboaGroup.SetActive(false);
            backgroundMusicFader.FadeToRight();
        }
        // Decremented on every call, whether or not Uboa ran, so it keeps going below zero.
        noUboaForTimes--;
    }

    public void JumpScare()
    {
        if (uboaActive)
        {
            InputManager.DeactiveInputs = true;
            StartCoroutine(JumpscareRoutine());
        }
    }
    void SaveAudio()
    {
        AudioManager.AudioManagerInstant.Play("UboaJumpScare");
    }

    /// <summary>
    /// Re-enables inputs, records the violent-sleep action and sets the no-fade and level flags,
    /// then waits waitUntilChangeScene seconds. After that it turns off both cameras, brings the
    /// fade screen back and asks sceneChanger to change the scene.
    /// </summary>
    IEnumerator CoolDown()
    {
        InputManager.DeactiveInputs = false;


        StartHandler.SetLastAction(RoomAction.SleepViolent);

        // Set the scene change variables
        GameManagerScript.Instant.SetNoFadeNoLoad(true, true);
        GameManagerScript.Instant.SetLevelComplete(DreamLevel.DOCKS_LEVEL_UNLOCKS, false);


        yield return new WaitForSeconds(waitUntilChangeScene);

        MainCamera.enabled = false;
        JumpScareCamera.enabled = false;
        // Enables the visible fade screen again!
        GameManagerScript.Instant.FadeIn(9999, 0, false);

        // Trigger murder room
        sceneChanger.Change();
    }


    IEnumerator JumpscareRoutine()
    {

        StartHandler.SetLastAction(RoomAction.SleepViolent);

        uboaLoop.Stop();
        heartLoop.Stop();
        SaveAudio();
        if (useScream)
        {
            scream.Play();
        }
        // The event is unlocked before the wait, so it is recorded even before the sprite appears.
        GameManagerScript.Instant.UnlockEvent(DocksEvent.DOCKS_FINISH_LEVEL, true);
        yield return new WaitForSeconds(waitUntilShowJumpScare);
        GameManagerScript.Instant.SetNoFadeNoLoad(false, true);
        // The sprite is copied into the manager's custom fade image. The plain fade image is set
        // to opaque black and the custom one to opaque white, so the sprite shows in its own
        // colours over black.
        GameManagerScript.Instant.CustomFadeImage.sprite = jumpscareSprite.sprite;
        GameManagerScript.Instant.FadeImage.enabled = true;
        GameManagerScript.Instant.CustomFadeImage.enabled = true;
        GameManagerScript.Instant.FadeImage.gameObject.SetActive(true);
        GameManagerScript.Instant.CustomFadeImage.gameObject.SetActive(true);
        GameManagerScript.Instant.FadeImage.color = new Color(0, 0, 0, 1);
        GameManagerScript.Instant.CustomFadeImage.color = new Color(1, 1, 1, 1);

        // fade in black
        GameManagerScript.Instant.FadeOut(jumpScareFadeOutSpeed, 0, true);
        // Both fades start with jumpScareFadeOutSpeed before the Room scene is requested, with
        // SetLevelComplete called between them.
        GameManagerScript.Instant.CustomFadeOut(jumpScareFadeOutSpeed, 0, true);
        GameManagerScript.Instant.SetLevelComplete(DreamLevel.DOCKS_LEVEL_UNLOCKS, false);
        GameManagerScript.Instant.LoadNewScene("Room");

        jumpscareScreen.SetActive(true);
        
    }

    /// <summary>
    /// Lerps the sprite colour from its current value toward transparent black. Progress grows by
    /// deltaTime × JumpScareFadeOutSpeed, so at 4 the fade takes about 0.25 s. The loop exits
    /// before progress reaches 1, so the target colour itself is never applied.
    /// </summary>
    IEnumerator FadeOutJumpScare()
    {
        float progress = 0;
        Color startC = jumpscareSprite.color;
        Color targetC = new Color(0, 0, 0, 0);
        while (progress < 1)
        {
            Color newC = Color.Lerp(startC, targetC, progress);
            jumpscareSprite.color = newC;
            progress += Time.deltaTime * JumpScareFadeOutSpeed;

            yield return null;
        }
    }

    /// <summary>
    /// Plays the heart intro, then after 3 s of scaled time starts the heart loop, which
    /// JumpscareRoutine later stops.
    /// </summary>
    IEnumerator HeartBeat()
    {
        heartIntro.Play();
        yield return new WaitForSeconds(3f);
        heartLoop.Play();
    }
}
