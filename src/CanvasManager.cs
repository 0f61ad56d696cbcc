using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.Playables;

/// <summary>
/// Owns the pause and inventory overlays, where opening saves and stops time, audio and the
/// player's animation, and every closing path puts them back.
/// </summary>
public class CanvasManager : MonoBehaviour
{
    public GameObject InventoryObj;
    public GameObject CurrentCollectiblesInventoryObj;
    public GameObject InGameMenuObj;
    public GameObject MainMenuObj;
    public GameObject SettingsObj;
    public GameObject InGameDiaryObj;
    public GameObject CombineMinigameObj;
    public Image FadeToMenu;

    public bool OtherPopupOpen = false;

    EventSystem es;
    Animator playerAnim;
    /// <summary>
    /// Static, so it is shared by every instance, and it keeps whatever update mode the last open
    /// saw.
    /// </summary>
    static AnimatorUpdateMode originalUpdateMode;

    Image fadeImageRef;
    public static CanvasManager Instance
    {
        get; private set;
    }
    private void Awake() {
        es = FindObjectOfType<EventSystem>();
        Instance = this;
        OtherPopupOpen = false;
    }
    // Start is called before the first frame update
    void Start()
    {
        fadeImageRef = GameManagerScript.Instant.FadeImage.GetComponent<Image>();
    }

    /// <summary>
    /// Starts at 1 so a close before any open still leaves time running at normal speed.
    /// </summary>
    float originalTimeScale = 1;

    bool[] finalAudiosPaused;
    Transform FinalSceneAudios;

    public float DecibelsToReduceAudioOnPause = 20;

    /// <summary>
    /// Opening needs every menu closed, and closing needs the inventory or in-game menu open, so
    /// one press never opens and closes in the same frame.
    /// </summary>
    void Update()
    {
        //I don't want the pause menu to show up in the special game scenes
        if (SceneManager.GetActiveScene().name.Contains("Nasu") || SceneManager.GetActiveScene().name.Contains("AoOni")) return;

        // The fade image is read every frame, so Start must have run and the game manager's fade
        // image must exist.
        if(fadeImageRef.enabled) //If there's a fade level, don't pause
            return;
        
        
        if (!InventoryObj.activeSelf && !InGameMenuObj.activeSelf && !MainMenuObj.activeSelf && !CurrentCollectiblesInventoryObj.activeSelf
            && !InGameDiaryObj.activeSelf && !CombineMinigameObj.activeSelf && !SettingsObj.activeSelf && !OtherPopupOpen)
        {
            if ((InputManager.CurrentControllerType != InputManager.ControllerTypes.PS4 && Input.GetButtonDown("MenuOptions")) || (InputManager.CurrentControllerType == InputManager.ControllerTypes.PS4 && Input.GetButtonDown("MenuOptionsPS4")))
            {
                //Pauses final scene audios
                if(SceneManager.GetActiveScene().name == "Room Final Scene")
                {
                    if (FinalSceneAudios == null)
                        FinalSceneAudios = GameObject.Find("Audios").transform;

                    if(finalAudiosPaused == null)
                    {
                        // One flag for each audio source under "Audios".
                        finalAudiosPaused = new bool[FinalSceneAudios.GetComponentsInChildren<AudioSource>().Length];
                        for (int i = 0; i < finalAudiosPaused.Length; i++)
                        {
                            // Explicit clear; a new bool array already holds false.
                            finalAudiosPaused[i] = false;
                        }
                    }

                    // The flag index follows the order of GetComponentsInChildren, so the
                    // hierarchy under "Audios" must not change between pause and resume.
                    int z = 0;
                    foreach (var item in FinalSceneAudios.GetComponentsInChildren<AudioSource>())
                    {
                        // Only sources that were playing are flagged, so resuming does not start
                        // sounds that were silent before the pause.
                        if (item.isPlaying)
                        {
                            finalAudiosPaused[z] = true;
                            item.Pause();
                        }
                        z++;
                    }
                }

                PlayDeathAudio.PlayDeathAudioInstance.PlayWithoutDeath(DecibelsToReduceAudioOnPause);

                AudioManager.AudioManagerInstant.Play("ButtonPressedInGame");
                InGameMenuObj.SetActive(true);
                
                /*
                 * To gray out some gameobjects at the back when you pause the game
                 */
                originalTimeScale = Time.timeScale;

                Time.timeScale = 0;
                if (Camera.main != null && Camera.main.GetComponent<CameraBehaviour>() != null)
                {
                    Camera.main.GetComponent<CameraBehaviour>().ItemPostPro();
                }
                else
                {
                    Debug.LogWarning("Main Camera is null!");
                }
                FadeToMenu.gameObject.SetActive(true);
                FadeToMenu.color = Color.white;
                // Stops the button press that opened the menu from also counting as a jump.
                InputManager.SkipCurrentJump = true;

                //Pause player animation
                GameObject player = GameObject.FindGameObjectWithTag("Player");
                // Cleared first so a close never restores an animator from an earlier pause when
                // the player is gone now.
                playerAnim = null;
                if (player != null)
                {
                    Transform playerVisual = player.transform.GetChild(0);
                    if (playerVisual != null)
                    {
                        playerAnim = playerVisual.GetComponent<Animator>();
                        if (playerAnim != null)
                        {
                            originalUpdateMode = playerAnim.updateMode;
                            // With time scale at 0, physics steps stop, so the animator freezes
                            // with the game.
                            playerAnim.updateMode = AnimatorUpdateMode.AnimatePhysics;
                        }
                    }
                }
            }
            //Controller input
            else if(InputManager.BottonPadPress)
            {
                //I don't want the inventory to show up in the final scene
                if (SceneManager.GetActiveScene().name == "Room Final Scene") return;

                PlayDeathAudio.PlayDeathAudioInstance.PlayWithoutDeath(DecibelsToReduceAudioOnPause);

                AudioManager.AudioManagerInstant.Play("ButtonPressedInGame");

                InventoryObj.SetActive(true);
                InputManager.ResetInputs();

                /*
                 * To gray out some gameobjects at the back when you pause the game
                 */
                originalTimeScale = Time.timeScale;

                Time.timeScale = 0;
                if (Camera.main != null && Camera.main.GetComponent<CameraBehaviour>() != null)
                {
                    Camera.main.GetComponent<CameraBehaviour>().ItemPostPro();
                }
                else
                {
                    Debug.LogWarning("Main Camera is null!");
                }
                FadeToMenu.gameObject.SetActive(true);
                FadeToMenu.color = Color.white;
                InputManager.SkipCurrentJump = true;
            }
        }
        else if (InventoryObj.activeSelf || InGameMenuObj.activeSelf)
        {

            /*
             * If you're not on these menu screens, this is where you can
             * close the pause menu screen after you press the second time's input
             */

            if (!InGameDiaryObj.activeSelf && !CurrentCollectiblesInventoryObj.activeSelf && !MainMenuObj.activeSelf
                && !CombineMinigameObj.activeSelf && !OtherPopupOpen && GameManagerScript.Instant.GetMenuCancelButtonDown())
            {
                // FinalSceneAudios and finalAudiosPaused are set only by the pause path, so this
                // depends on the scene having been paused through it first.
                if (SceneManager.GetActiveScene().name == "Room Final Scene")
                {
                    int z = 0;
                    foreach (var item in FinalSceneAudios.GetComponentsInChildren<AudioSource>())
                    {
                        if (finalAudiosPaused[z])
                        {
                            item.Play();
                            finalAudiosPaused[z] = false;
                        }
                        z++;
                    }
                }

                PlayDeathAudio.PlayDeathAudioInstance.End();
                
                AudioManager.AudioManagerInstant.Play("ButtonCancelInGame");
                InputManager.ResetInputs();
                InputManager.SkipCurrentJump = true;


                /*
                 * To gray out some gameobjects at the back when you pause the game
                 */
                Time.timeScale = originalTimeScale;

                InventoryObj.SetActive(false);
                InGameMenuObj.SetActive(false);
                FadeToMenu.gameObject.SetActive(false);

                if (Camera.main != null && Camera.main.GetComponent<CameraBehaviour>() != null)
                {
                    Camera.main.GetComponent<CameraBehaviour>().ItemBackPostPro();
                }
                else
                {
                    Debug.LogWarning("Main Camera is null!");
                }
                FadeToMenu.color = Color.clear;
                // Null when no player or animator was found at open, and then the update mode is
                // left as it is.
                if(playerAnim != null)
                {
                    playerAnim.updateMode = originalUpdateMode;
                }
            }
        }
    }


    /// <summary>
    /// Selects the first button of the main menu
    /// </summary>
    public void SetFirstSelected()
    {
        // Runs as a coroutine because the selection needs a frame between clearing and setting.
        StartCoroutine(HighlightButton());
    }

    /// <summary>
    /// Coroutine to highlight the first button in the UI
    /// </summary>
    /// <returns></returns>
    IEnumerator HighlightButton()
    {
        // Clearing, then setting one frame later, makes the event system highlight the button
        // again even if it was already selected.
        es.SetSelectedGameObject(null);
        yield return null;
        // Expects the first child of the main menu's first child to be the button.
        es.SetSelectedGameObject(MainMenuObj.transform.GetChild(0).GetChild(0).gameObject);
    }

    /// <summary>
    /// Function to handle resuming the game (closing all popups and the menu)
    /// </summary>
    public void Resume()
    {
        //Resume final scene audios
        if (SceneManager.GetActiveScene().name == "Room Final Scene")
        {
            int z = 0;
            foreach (var item in FinalSceneAudios.GetComponentsInChildren<AudioSource>())
            {
                if (finalAudiosPaused[z])
                {
                    item.Play();
                    finalAudiosPaused[z] = false;
                }
                z++;
            }
        }

        PlayDeathAudio.PlayDeathAudioInstance.End();

        InputManager.ResetInputs();
        InputManager.SkipCurrentJump = true; //When the player closes the menu (not via inventory), skip current jump input

        /*
         * To gray out some gameobjects at the back when you pause the game
         */
        Time.timeScale = originalTimeScale;

        if (Camera.main != null && Camera.main.GetComponent<CameraBehaviour>() != null)
        {
            Camera.main.GetComponent<CameraBehaviour>().ItemBackPostPro();
        }
        else
        {
            Debug.LogWarning("Main Camera is null!");
        }
        InventoryObj.SetActive(false);
        InGameMenuObj.SetActive(false);
        FadeToMenu.gameObject.SetActive(false);

        FadeToMenu.color = Color.clear;
        if(playerAnim != null)
        {
            playerAnim.updateMode = originalUpdateMode;
        }
    }

    /// <summary>
    /// Restores the view and fades out the audio when quitting from the in-game menu
    /// </summary>
    public void InGameQuit()
    {
        // Time scale is not restored here.
        if (Camera.main != null && Camera.main.GetComponent<CameraBehaviour>() != null)
        {
            Camera.main.GetComponent<CameraBehaviour>().ItemBackPostPro();
        }
        else
        {
            Debug.LogWarning("Main Camera is null!");
        }
        AudioManager.AudioManagerInstant.StopAllWithFade(0.4f);
        LevelAudioManager lam = FindObjectOfType<LevelAudioManager>();
        if(lam != null && lam.StartDestroy == false)
        {
            lam.StopAllWithFade(0.4f);
            // Marking the level audio manager keeps a second quit from fading it again.
            lam.StartDestroy = true;
        }
        FadeToMenu.gameObject.SetActive(false);
        FadeToMenu.color = Color.clear;

        if(playerAnim != null)
        {
            playerAnim.updateMode = originalUpdateMode;
        }

        // The camera's post effect is undone here, but the overlay objects stay active, so the
        // settings screen can take their place.
        CanvasShow.PlayerQuit = true;
    }

    /// <summary>
    /// Closes the inventory and the in-game menu before the settings are shown
    /// </summary>
    public void Settings()
    {
        if (Camera.main != null && Camera.main.GetComponent<CameraBehaviour>() != null)
        {
            Camera.main.GetComponent<CameraBehaviour>().ItemBackPostPro();
        }
        else
        {
            Debug.LogWarning("Main Camera is null!");
        }
        InventoryObj.SetActive(false);
        InGameMenuObj.SetActive(false);
    }

    /// <summary>
    /// Opens the inventory
    /// </summary>
    public void Inventory()
    {
        InventoryObj.SetActive(true);
        InGameMenuObj.SetActive(false);
    }

    /// <summary>
    /// Returns true if the game is paused with any menu
    /// </summary>
    /// <returns></returns>
    public bool IsMenuOpen()
    {
        return InventoryObj.activeSelf || InGameMenuObj.activeSelf || MainMenuObj.activeSelf || CurrentCollectiblesInventoryObj.activeSelf
            || InGameDiaryObj.activeSelf || CombineMinigameObj.activeSelf || OtherPopupOpen;
    }

    /// <summary>
    /// Sets the other popup open value at the end of the frame
    /// </summary>
    /// <param name="value"></param>
    public void SetOtherPopupOpen(bool value)
    {
        // Deferred so that a button press closing a popup cannot be read by Update as a pause or
        // cancel press in the same frame.
        StartCoroutine(ChangePopupOpenOnNextFrame(value));
    }

    /// <summary>
    /// Coroutine that sets the other popup open value at the end of the frame
    /// </summary>
    /// <param name="value"></param>
    /// <returns></returns>
    IEnumerator ChangePopupOpenOnNextFrame(bool value)
    {
        // Waiting for the end of the frame comes after this frame's Update has run.
        yield return new WaitForEndOfFrame();
        OtherPopupOpen = value;
    }
}
