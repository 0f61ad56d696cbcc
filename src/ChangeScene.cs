/*
 * Asks the game manager to load scenes, always setting its fade colour first, and runs a scripted
 * Famicom sequence that ends by loading the minigame scene. Change uses optionalSceneName when it
 * is non-null and non-empty, otherwise sceneName. StartPlayFamicom switches off the TV's trigger
 * and RoomTV component and then starts the coroutine. The coroutine locks input and movement and
 * pins the player to a fixed pose for 0.3 s. It then plays the two animations, waits 3 s, pauses
 * time and loads the scene.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class ChangeScene : MonoBehaviour
{
    public string sceneName;

    public string optionalSceneName;

    public Color fadeColor;

    public void Change()
    {

        //Lazy solution: optionalString
        if (optionalSceneName != null && optionalSceneName != string.Empty)
        {
            Debug.Log($"Load level: " + optionalSceneName + " Name.Length: " + optionalSceneName.Length);

            GameManagerScript.Instant.SetFadeColor(fadeColor);
            GameManagerScript.Instant.LoadNewScene(optionalSceneName);
        }
        else
        {
            Debug.Log($"Load level: " + sceneName);

            GameManagerScript.Instant.SetFadeColor(fadeColor);
            GameManagerScript.Instant.LoadNewScene(sceneName);
        }
    }

    public void StartPlayFamicom()
    {
        // Records the Famicom action in StartHandler's last-action state when the sequence starts,
        // and again just before the load request.
        StartHandler.SetLastAction(RoomAction.Famicon);

        GameObject TVnasuGameObject = GameObject.Find("TV_Nasu");
        // Each lookup is skipped when nothing is found, so a room without the TV objects still
        // runs the sequence.
        if (TVnasuGameObject != null)
        {
            TVnasuGameObject.GetComponent<EventTrigger>().enabled = false;
        }
        RoomTV roomTV = FindObjectOfType<RoomTV>();
        if (roomTV != null)
        {
            roomTV.enabled = false;
        }

        this.StartCoroutine(PlayFamicomAnimationAndChangeScene());
    }

    public IEnumerator PlayFamicomAnimationAndChangeScene()
    {
        InputManager.DeactiveInputs = true;
        InputManager.DisableMovements = true;
        GameObject playerObj = GameObject.Find("Player");
        GameObject famicomAnimatedObj = GameObject.Find("FamicomAnimatedObjects");
        // SH is used without a null check, so a StartHandler must be in the scene with its audio
        // source and Famicom clip assigned.
        StartHandler SH = FindObjectOfType<StartHandler>();
        //Setup Sounds
        SH.AudioSourceToPlayClips.clip = SH.FamicomInAudio;
        SH.AudioSourceToPlayClips.Play();

        Vector3 FamiconPosition = new Vector3(-3.141f, -0.999f, 2.949f);


        // The player root and its first child, which holds the Animator, are forced to a fixed
        // local pose. Root motion is switched on so the animation can move the child.
        playerObj.transform.localPosition = FamiconPosition;
        playerObj.transform.localEulerAngles = new Vector3(0,205.770f,0);
        Animator playerAnim = playerObj.transform.GetChild(0).GetComponent<Animator>();
        Animator famicomAnim = famicomAnimatedObj.GetComponent<Animator>();
        playerAnim.transform.localPosition = new Vector3(0, 0, 0);
        playerAnim.transform.localEulerAngles = new Vector3(0, 0, 0);
        playerAnim.applyRootMotion = true;


        GameObject RoomTrigger = null;
        RoomTrigger = GameObject.Find("Virtual_Camera_Room_Trigger");
        if (RoomTrigger != null)
        {
            RoomTrigger.SetActive(false);
        }
        float time = 0;
        // For 0.3 s the input lock and both poses are applied again every frame, which overrides
        // anything else that moves the player in that time.
        while (time < 0.3f)
        {
            time += Time.deltaTime;
            InputManager.DeactiveInputs = true;
            playerObj.transform.localPosition = FamiconPosition;
            playerObj.transform.localEulerAngles = new Vector3(0, 205.770f, 0);
            playerAnim.transform.localPosition = new Vector3(0, 0, 0);
            playerAnim.transform.localEulerAngles = new Vector3(0, 0, 0);
            yield return null;
        }

        time = 0;
        
        playerAnim.Play("PlayFamicom");
        famicomAnim.Play("Famicom_Objects");

        // Waits 3 s of scaled time for the animations; this wait relies on Time.deltaTime, so it
        // must finish before timeScale is set to 0.
        while (time < 3)
        {
            time += Time.deltaTime;
            yield return null;
        }

        // Starts the minigame
        sceneName = "minigame_NasuScene";

        StartHandler.SetLastAction(RoomAction.Famicon);

        // Scaled time is paused only after both waits, just before the load is requested.
        Time.timeScale = 0;

        GameManagerScript.Instant.SetFadeColor(fadeColor);
        GameManagerScript.Instant.LoadNewScene(sceneName);
    }
}
