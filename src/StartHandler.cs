/*
 * Picks and plays the opening animation when the room or dream scene loads, based on a static
 * record of the player's last room action, and then hands control back to the player. Start reads
 * lastRoomAction, switches on the room decoration, weather or dream object groups, and starts one
 * coroutine. That coroutine is either a timed sequence (StartWithAnimation,
 * StartWithAfterOnsenSanAnimation, StandUpFromFamicomAnimation) or an idle loop
 * (StartWithAnimationLoop) that holds until EndLoop runs. The sequences lock input through
 * InputManager's static flags, swap RoomCamera for a sequence camera, and at the end fold the
 * animated child's root-motion offset into the Player object. Update ends loops on input, delivers
 * the scheduled cartridge collectible, and unlocks input if it stays locked after a timed sequence
 * finishes. Start resets lastRoomAction to Invalid, so callers must call SetLastAction before each
 * load that needs a specific start.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class StartHandler : MonoBehaviour
{
    /// <summary>
    /// The start sequence now playing. EndLoop reads it to choose its waiting times. Start sets it
    /// on the loop paths before starting the loop coroutine; otherwise it keeps its default, Bed.
    /// </summary>
    StartingLoop currentStartingLoop;

    /// <summary>
    /// The Save case casts a random int to this enum, so the member order matters: the values 1 to
    /// 3 map to Floor1, Floor2 and Kotatsu.
    /// </summary>
    private enum StartingLoop
    {
        Bed,
        Floor1,
        Floor2,
        Kotatsu,
        OutsideWall,
        ViolentWakeUpIdle
    }

    /// <summary>
    /// Static, so it survives the scene load that follows SetLastAction. Start reads it once and
    /// then resets it to Invalid.
    /// </summary>
    static RoomAction lastRoomAction = RoomAction.Invalid;

    /// <summary>
    /// Selects the dream branch of Start. In the dream scene, the start coroutines other than
    /// StandUpFromFamicomAnimation leave RoomCameraTrigger untouched, and the loop coroutines and
    /// EndLoop also leave BedTrigger untouched.
    /// </summary>
    public bool dream = false;
    public Transform madotsuki;
    public Transform famiconStartPosition;
    public Transform sleepStartPosition;
    public Transform saveStartPosition;
    public Transform FloorPosition1;
    public Transform FloorPosition2;
    public Transform KotatsuPosition;
    public Transform DreamPosition;
    public Transform NexusPosition;
    public AudioSource AudioSourceToPlayClips;
    public AudioClip WakeUpNormalAudio;
    public AudioClip WakeUpViolentAudio;
    public AudioClip FamicomInAudio;
    public AudioClip FamicomOutAudio;
    public AudioClip IntroBeforeLoopAudio;
    public AudioClip IntroAfterLoopAudio;
    public AudioClip WakeUpAfterOnsenSanAudio;
    public GameObject DiaryObjectsOnFloor;
    public Camera RoomCamera;
    public Camera bedCamera;
    public Animator WakeUpAnimator;
    public Camera CameraLookingAtFamicom;
    public GameObject RoomCameraTrigger;
    public GameObject BedTrigger;
    /// <summary>
    /// Static flag. While it is true, Update ends the loop on the first key or axis input. Start
    /// clears it on every load.
    /// </summary>
    public static bool Looping;
    /// <summary>
    /// Camera passed to the latest loop coroutine, stored after its half-second hold. EndLoop
    /// disables it, and turns RoomCamera back on only when this is non-null.
    /// </summary>
    Camera LoopingCamera;
    /// <summary>
    /// Prop animated together with the player during a loop. It is kept after the loop so EndLoop
    /// can set its FinishStartLoop flag, and it stays assigned for later loops that pass none.
    /// </summary>
    GameObject extraObject;
    /// <summary>
    /// Cleared when a loop starts. For ViolentWakeUpIdle, EndLoop waits for it to become true
    /// instead of using a timer.
    /// </summary>
    public ScriptableBoolean ScriptableBooleanForYReset;
    /// <summary>
    /// Read by the Update failsafe. If it is true while input is still locked after
    /// StartWithAnimation, input is unlocked and the flag is cleared.
    /// </summary>
    public ScriptableBoolean ScriptableBooleanOnsenSan;
    /// <summary>
    /// Set true at the start of StartWithAnimation and set false by Start before the onsen
    /// sequence. The Update failsafe needs both this and FinishedOnsenSanCoroutine to be true.
    /// </summary>
    bool StartedOnsenSanAnim;
    /// <summary>
    /// Set true when StartWithAnimation or StartWithAfterOnsenSanAnimation ends. It enables the
    /// timed input unlock in Update.
    /// </summary>
    bool FinishedOnsenSanCoroutine;

    /// <summary>
    /// Set on return from the Famicon action. Update grants the collectible once the game is
    /// unpaused, and StandUpFromFamicomAnimation keeps waiting until the flag is cleared.
    /// </summary>
    bool ScheduleGiveNasu;

    /// <summary>
    /// Invoked as the last step of EndLoop.
    /// </summary>
    public UnityEngine.Events.UnityEvent OnAnimDoneEvents;

    /// <summary>
    /// Percent chance, rolled once per dream-scene Start, of invoking
    /// BathroomEventInitializationCallbacks.
    /// </summary>
    [Header("Bathroom event")]
    [Range(0, 100)]
    public float BathroomEventChance;
    public UnityEngine.Events.UnityEvent BathroomEventInitializationCallbacks;
    public TriggerSystem.EventTriggerSystem BathroomEventTrigger;
    /// <summary>
    /// Seconds since a timed sequence ended. StartWithAnimation resets it to 0 and Update counts it
    /// up to 5. It is set to 10 when Update force-unlocks input.
    /// </summary>
    private float FunctionEndedTimer;

    // Start is called before the first frame update
    void Start()
    {
        // Looping is static, so a value left over from an earlier scene would make the first input
        // here start EndLoop on an animation that is not looping.
        Looping = false;

        if (!dream)
        {
            // A Nexus return in the room scene plays the normal wake-from-bed sequence.
            if (lastRoomAction == RoomAction.Nexus)
                lastRoomAction = RoomAction.Sleep;

            // Without a GameManagerScript instance, a random valid group index stands in for the
            // completed-level count.
            int completedLevels = (GameManagerScript.Instant != null ? GameManagerScript.Instant.GetCompletedLevels(GameManagerScript.Instant.CurrentSaveSlot) : UnityEngine.Random.Range(0, RoomObjectGroups.Count));

            // Switches every decoration group off, so exactly one is active after the next steps.
            for (int i = 0; i < RoomObjectGroups.Count; i++)
            {
                RoomObjectGroups[i].SetActive(false);
            }

            // Keeps the index inside the list: with 4 groups and 6 completed levels, group 3 is
            // shown.
            completedLevels = Mathf.Clamp(completedLevels, 0, RoomObjectGroups.Count - 1);
            Debug.Log($"Turn on deco cycle {completedLevels}");
            RoomObjectGroups[completedLevels].SetActive(true);

            // Only the chosen weather group is activated. The other groups keep whatever state the
            // scene gave them.
            int weatherIndex = UnityEngine.Random.Range(0, RoomWeatherGroups.Count);
            Debug.Log($"Turn on {RoomWeatherGroups[weatherIndex].name}");
            RoomWeatherGroups[weatherIndex].SetActive(true);

            Debug.Log($"Room last Action value: {lastRoomAction}");

            switch (lastRoomAction)
            {
                case RoomAction.Invalid:
                    break;
                // The collectible is deferred to Update, which waits until the game is unpaused.
                // StandUpFromFamicomAnimation waits for that grant before it stands the player up.
                case RoomAction.Famicon:
                    // Add Nasu cartridge
                    ScheduleGiveNasu = true;
                    GameManagerScript.Instant.UnlockAchievement(SteamManager.Achievements.PLAY_NASU);
                    StartCoroutine(StandUpFromFamicomAnimation());
                    break;
                case RoomAction.Sleep:
                    // Each sleep case falls back to a fixed position when sleepStartPosition is
                    // not assigned.
                    if (sleepStartPosition != null)
                    {
                        madotsuki.position = sleepStartPosition.position;
                    }

                    StartCoroutine(StartWithAnimation("WakeUpFromBedRight",
                        sleepStartPosition != null ? sleepStartPosition.position : new Vector3(-4.924f, -1.330f, 7.420f), new Vector3(0, 0, 0), 8.49f, bedCamera, true, 1.493f, WakeUpNormalAudio));
                    // StartCoroutine runs the coroutine up to its first yield, so the player
                    // animation and camera swap already happened before this plays.
                    WakeUpAnimator.Play("WakeUp");
                    break;
                case RoomAction.SleepViolent:
                    if (sleepStartPosition != null)
                    {
                        madotsuki.position = sleepStartPosition.position;
                    }

                    StartCoroutine(StartWithAnimation("WakeUpViolent",
                        sleepStartPosition != null ? sleepStartPosition.position : new Vector3(-4.924f, -1.330f, 7.070f), new Vector3(0, 90.000f, 0), 9.12f, bedCamera, true, 1.3970003f, WakeUpViolentAudio));
                    break;
                case RoomAction.SleepOnsenSan:
                    if (sleepStartPosition != null)
                    {
                        madotsuki.position = sleepStartPosition.position;
                    }
                    StartedOnsenSanAnim = false;
                    // Uses the longer variant. Of its 37.43 extra seconds, 36.43 pass idle and the
                    // last second folds root motion into the Player.
                    StartCoroutine(StartWithAfterOnsenSanAnimation("WakeUpAfterOnsenSan",
                       sleepStartPosition != null ? sleepStartPosition.position : new Vector3(-4.850f, -0.990f, 7.420f), new Vector3(0, -21.400f, 0), 9.12f, bedCamera, true, 37.43f, WakeUpAfterOnsenSanAudio, true));
                    WakeUpAnimator.Play("WakeUp");
                    break;
                case RoomAction.SleepViolentIdle:
                    // Plays the intro idle loop on the bed camera. When input ends it, EndLoop
                    // waits for ScriptableBooleanForYReset instead of a timer.
                    GameManagerScript.Instant.UnlockAchievement(SteamManager.Achievements.FINISH_INTRO);

                    if (sleepStartPosition != null)
                    {
                        madotsuki.position = sleepStartPosition.position;
                    }

                    currentStartingLoop = StartingLoop.ViolentWakeUpIdle;
                    StartCoroutine(StartWithAnimationLoop("WakeUp_Start",
                       sleepStartPosition != null ? sleepStartPosition.position : new Vector3(-4.924f, -1.330f, 7.070f), new Vector3(0, 90.000f, 0),bedCamera, true,null,IntroBeforeLoopAudio));

                    break;
                case RoomAction.Save:
                    if (saveStartPosition != null)
                    {
                        madotsuki.position = saveStartPosition.position;
                    }
                    // Picks a random choice from the loops
                    int choice = UnityEngine.Random.Range(1, 4);
                    // Range(1, 4) excludes 4, so choice is 1, 2 or 3, which gives Floor1, Floor2
                    // or Kotatsu.
                    currentStartingLoop = (StartingLoop)choice;
                    switch (currentStartingLoop)
                    {
                        case StartingLoop.Bed:
                            break;
                        case StartingLoop.Floor1:
                            // No camera is passed, so RoomCamera stays active. The diary props
                            // play the same animation in step with the player.
                            StartCoroutine(StartWithAnimationLoop("ReadOnTheFloor", FloorPosition1.position, FloorPosition1.rotation.eulerAngles, null, true, DiaryObjectsOnFloor));
                            break;
                        case StartingLoop.Floor2:
                            StartCoroutine(StartWithAnimationLoop("ReadOnTheFloor", FloorPosition2.position, FloorPosition2.rotation.eulerAngles, null, true, DiaryObjectsOnFloor));

                            break;
                        case StartingLoop.Kotatsu:
                            StartCoroutine(StartWithAnimationLoop("LoopKotatsu", KotatsuPosition.position, KotatsuPosition.rotation.eulerAngles, null, true));

                            break;
                        default:
                            break;
                    }
                    break;

                default:
                    break;
            }
            // Consumed, so a later load without SetLastAction falls through to the Invalid case.
            lastRoomAction = RoomAction.Invalid;
        }
        else if (dream)
        {
            // Randomly triggers bathroom event according to the chance in percent
            if (UnityEngine.Random.Range(0, 100) <= BathroomEventChance)
            {
                // The int roll is 0 to 99 and the test is <=, so a chance of 30 passes on rolls 0
                // through 30, which is 31 of the 100 values.
                BathroomEventInitializationCallbacks.Invoke();
            }

            switch (lastRoomAction)
            {
                // In the dream, the Famicon return only replays the stand-up. It schedules no
                // collectible and unlocks no achievement.
                case RoomAction.Famicon:
                    StartCoroutine(StandUpFromFamicomAnimation());

                    break;
                case RoomAction.Nexus:
                    madotsuki.position = NexusPosition.position;
                    RoomCameraTrigger.SetActive(true);
                    currentStartingLoop = StartingLoop.OutsideWall;
                    StartCoroutine(StartWithAnimationLoop("LoopLeanOnWall", NexusPosition.position, NexusPosition.rotation.eulerAngles, null, true));
                    break;
                default:
                    // Shows exactly one randomly chosen dream object group and hides the rest.
                    int objectIndex = UnityEngine.Random.Range(0, objectGroups.Count);
                    for (int i = 0; i < objectGroups.Count; i++)
                    {
                        objectGroups[i].SetActive((i == objectIndex) ? true : false);
                    }
                    currentStartingLoop = StartingLoop.OutsideWall;
                    StartCoroutine(StartWithAnimationLoop("LoopLeanOnWall", DreamPosition.position, DreamPosition.rotation.eulerAngles, null, true));
                    break;
            }


            // Consumed, as in the room branch.
            lastRoomAction = RoomAction.Invalid;
        }
    }

    void Update()
    {
        // Time.timeScale at 0.5 or below, such as during a pause, delays the grant. Clearing the
        // flag also releases the wait in StandUpFromFamicomAnimation.
        if (ScheduleGiveNasu && Time.timeScale > 0.5f)
        {
            GiveNasuCollectible();
            ScheduleGiveNasu = false;
        }

        if (Looping)
        {
            // player has pressed a button -> end the looping animation
            if (InputManager.Any || InputManager.AnyAxis)
            {
                // Locks input before EndLoop starts, and clears Looping in the same frame so a
                // held key cannot start a second EndLoop.
                InputManager.DeactiveInputs = true;
                Debug.Log("Getting Madotsuki up.");
                StartCoroutine(EndLoop());
                Looping = false;
            }
        }
        // Failsafe that runs only after StartWithAnimation has finished. If the scriptable flag
        // becomes true while input is still locked, it restores movement and root-motion-free
        // animation.
        if (StartedOnsenSanAnim && FinishedOnsenSanCoroutine)
        {
            if (ScriptableBooleanOnsenSan != null)
            {
                if (InputManager.DeactiveInputs || InputManager.DisableMovements)
                {
                    if ((bool)ScriptableBooleanOnsenSan.Value)
                    {
                        Debug.Log("Reached scriptable boolean failsafe.");
                        InputManager.DeactiveInputs = false;
                        InputManager.DisableMovements = false;
                        StartedOnsenSanAnim = false;
                        ScriptableBooleanOnsenSan.Value = false;
                        GameObject playerObjMain = GameObject.Find("Player");
                        // The player Animator is taken from the first child of the object named
                        // Player, the same lookup every coroutine here uses.
                        Animator madotsukiAnimation = playerObjMain.transform.GetChild(0).GetComponent<Animator>();
                        madotsukiAnimation.applyRootMotion = false;
                        return;
                    }
                }
            }

        }

        // Once a timed sequence has ended and at least half a second has passed, input that is
        // still locked is forced back on. Clearing FinishedOnsenSanCoroutine stops both this check
        // and the timer.
        if (FinishedOnsenSanCoroutine && FunctionEndedTimer > 0.5f)
        {
            if (InputManager.DeactiveInputs || InputManager.DisableMovements)
            {
                FunctionEndedTimer = 10.0f;
                FinishedOnsenSanCoroutine = false;
                InputManager.DeactiveInputs = false;
                InputManager.DisableMovements = false;
            }
        }

        // Stops counting at 5, because only the 0.5 threshold above matters.
        if (FinishedOnsenSanCoroutine && FunctionEndedTimer < 5.0f)
        {
            FunctionEndedTimer += Time.deltaTime;
        }
    }

    /// <summary>
    /// Ends the loop the same way the input path in Update does, but without locking input first.
    /// </summary>
    public void EndLooping()
    {
        StartCoroutine(EndLoop());
        Looping = false;
    }

    private void GiveNasuCollectible()
    {
        // The cartridge is granted only once per save. A repeat visit only logs.
        string nasuCartridgeName = "Nasu Cartridge";
        Item nasuCartridge = GameManagerScript.Instant.GetItemFromName(nasuCartridgeName);

        if (!GameManagerScript.Instant.HasObtainedCollectible(nasuCartridgeName))
        {
            GameManagerScript.Instant.AddCollectible(nasuCartridgeName);
            // Shows the item card through the CameraBehaviour on the Famicom camera, with the
            // running collectible count.
            CanvasShow.SetAndShow(nasuCartridge, CameraLookingAtFamicom.GetComponent<CameraBehaviour>(), GameManagerScript.Instant.CollectiblesObtained);
        }
        else
        {
            Debug.Log("Nasu cartridge has already been obtained.");
        }
    }

    /// <summary>
    /// Call this before loading the scene. Start consumes the value and resets it.
    /// </summary>
    public static void SetLastAction(RoomAction roomAction)
    {
        lastRoomAction = roomAction;
    }

    public static RoomAction GetLastAction()
    {
        return lastRoomAction;
    }

    /// <summary>
    /// RoomObjectGroups is indexed by completed level count. RoomWeatherGroups is picked at random.
    /// </summary>
    [Header("Room groups")]
    public List<GameObject> RoomObjectGroups = new List<GameObject>();
    public List<GameObject> RoomWeatherGroups = new List<GameObject>();

    /// <summary>
    /// In the dream scene, Start keeps one of these active at random.
    /// </summary>
    [Header("Dream Room object groups")]
    public List<GameObject> objectGroups = new List<GameObject>();

    public List<Transform> rndStartPositions = new List<Transform>();


    public IEnumerator StandUpFromFamicomAnimation()
    {
        // Turns off both TV interactions for the length of the sequence. Each is turned back on at
        // the end only if it was found.
        GameObject TvTrigger = GameObject.Find("TV_Nasu");
        EventTrigger TVeventTrigger = null;
        if (TvTrigger != null)
        {
            TVeventTrigger = TvTrigger.GetComponent<EventTrigger>();
            if (TVeventTrigger != null)
            {
                TVeventTrigger.enabled = false;
            }
        }


        RoomTV TvTrigger2 = null;

        TvTrigger2 = GameObject.FindObjectOfType<RoomTV>();
        if (TvTrigger2 != null)
        {
            TvTrigger2.enabled = false;
        }



        GameObject playerObj = GameObject.Find("Player");
        GameObject famicomAnimatedObj = GameObject.Find("FamicomAnimatedObjects");
        // Fixed player pose for the sequence. Root motion is on, so the pose is written again
        // every frame to stop the animation from drifting it.
        Vector3 FamiconPosition = new Vector3(-3.141f, -1.040f, 2.949f);
        playerObj.transform.localPosition = FamiconPosition;
        playerObj.transform.localEulerAngles = new Vector3(0, 205.770f, 0);

        playerObj.transform.GetChild(0).localPosition = new Vector3(0.0038100069293379784f, -0.6700304f, -0.12320639938116074f);
        playerObj.transform.GetChild(0).localEulerAngles = new Vector3(0, -5.965f, 0);

        Animator playerAnimator = playerObj.transform.GetChild(0).GetComponent<Animator>();
        Animator famicomAnimator = famicomAnimatedObj.GetComponent<Animator>();
        playerAnimator.applyRootMotion = true;
        InputManager.DeactiveInputs = true;
        if (dream) GameObject.Find("Virtual Camera Balcony").GetComponent<Camera>().enabled = false;
        RoomCameraTrigger.SetActive(false);
        RoomCamera.enabled = false;
        CameraLookingAtFamicom.enabled = true;
        float time = 0;

        // Starts both animators at the same normalized time with speed 0. The pose stays frozen
        // while a menu or the pending collectible card is up.
        playerAnimator.Play("PlayFamicom", 0, 0.5010f);
        famicomAnimator.Play("Famicom_Objects", 0, 0.5010f);
        playerAnimator.speed = 0;
        famicomAnimator.speed = 0;

        // The do-while lets at least two frames pass before the first check. It then waits while a
        // menu is open or the collectible has not been granted.
        do
        {
            yield return null;
            yield return null;
        } while (CanvasManager.Instance.IsMenuOpen() || ScheduleGiveNasu);
        // For 0.2 s, restarts both animations each frame at the same point at full speed, replays
        // the out sound, and forces the pose and the Famicom camera.
        while (time < 0.2f)
        {
            playerAnimator.speed = 1;
            famicomAnimator.speed = 1;
            playerAnimator.Play("PlayFamicom", 0, 0.501f);
            famicomAnimator.Play("Famicom_Objects", 0, 0.501f);
            AudioSourceToPlayClips.clip = FamicomOutAudio;
            AudioSourceToPlayClips.Play();
            time += Time.deltaTime;
            InputManager.DeactiveInputs = true;
            playerObj.transform.localPosition = FamiconPosition;
            playerObj.transform.localEulerAngles = new Vector3(0, 205.770f, 0);

            playerObj.transform.GetChild(0).localPosition = new Vector3(0.0038100069293379784f, -0.6700304f, -0.12320639938116074f);
            playerObj.transform.GetChild(0).localEulerAngles = new Vector3(0, -5.965f, 0);
            if (RoomCamera.enabled || !CameraLookingAtFamicom.enabled)
            {
                RoomCamera.enabled = false;
                CameraLookingAtFamicom.enabled = true;
            }
            yield return null;
        }

        playerObj.transform.localPosition = FamiconPosition;
        playerObj.transform.localEulerAngles = new Vector3(0, 205.770f, 0);

        playerObj.transform.GetChild(0).localPosition = new Vector3(0.0038100069293379784f, -0.6700304f, -0.12320639938116074f);
        playerObj.transform.GetChild(0).localEulerAngles = new Vector3(0, -5.965f, 0);

        playerAnimator.Play("PlayFamicom", 0, 0.501f);
        famicomAnimator.Play("Famicom_Objects", 0, 0.501f);
        // time carries over from the previous loop, so this phase lasts about 3.1 s, bringing the
        // total to 3.3 s.
        while (time < 3.3f)
        {
            playerObj.transform.localPosition = FamiconPosition;
            playerObj.transform.localEulerAngles = new Vector3(0, 205.770f, 0);
            time += Time.deltaTime;
            InputManager.DeactiveInputs = true;
            yield return null;
        }
        // Removes root motion, resets the child's offset, and returns camera and input to normal
        // room play.
        playerAnimator.applyRootMotion = false;
        playerAnimator.transform.localPosition = new Vector3(0, 0, 0);
        playerAnimator.transform.localEulerAngles = new Vector3(0, 0, 0);
        RoomCameraTrigger.SetActive(true);
        CameraLookingAtFamicom.enabled = false;
        RoomCamera.enabled = true;
        InputManager.DeactiveInputs = false;
        if (TvTrigger != null && TVeventTrigger != null) TVeventTrigger.enabled = true;
        if (TvTrigger2 != null)
        {
            TvTrigger2.enabled = true;
        }
    }

    /// <summary>
    /// One-shot start animation. It places the Player, locks input and shows the given camera for
    /// duration seconds, then waits additionalTimeBeforeInput while folding root motion. After that
    /// it unlocks input and makes the Rigidbody non-kinematic.
    /// </summary>
    public IEnumerator StartWithAnimation(string animationName, Vector3 playerPosition, Vector3 playerRotation, float duration,
        Camera camera = null, bool enableRootMotion = false, float additionalTimeBeforeInput = 0, AudioClip soundToPlay = null, bool dontChangeYUntilEnd = false)
    {
        // Marks a new run for the Update failsafe, which acts only after FinishedOnsenSanCoroutine
        // is set again at the end.
        FinishedOnsenSanCoroutine = false;
        StartedOnsenSanAnim = true;
        BedTrigger.SetActive(false);
        GameObject playerObj = GameObject.Find("Player");
        playerObj.transform.localPosition = playerPosition;
        playerObj.transform.localEulerAngles = playerRotation;
        Animator playerAnimator = playerObj.transform.GetChild(0).GetComponent<Animator>();
        playerAnimator.applyRootMotion = enableRootMotion;
        InputManager.DeactiveInputs = true;
        if (!dream) RoomCameraTrigger.SetActive(false);
        if (camera != null)
        {
            Debug.Log("Disabling normal Room Camera");
            RoomCamera.enabled = false;
            camera.enabled = true;
        }

        float time = 0;
        playerObj.transform.localPosition = playerPosition;
        playerObj.transform.localEulerAngles = playerRotation;
        time = 0;
        if (soundToPlay != null)
        {
            AudioSourceToPlayClips.clip = soundToPlay;
            AudioSourceToPlayClips.Play();
        }

        playerAnimator.Play(animationName);
        // Each frame re-locks input and restores the sequence camera if something else switched
        // cameras.
        while (time < duration)
        {
            time += Time.deltaTime;
            InputManager.DeactiveInputs = true;

            if (camera != null)
            {
                if (RoomCamera.enabled || !camera.enabled)
                {
                    camera.enabled = true;
                    RoomCamera.enabled = false;
                }
            }
            yield return null;
        }

        if (camera != null)
        {
            camera.enabled = false;
            RoomCamera.enabled = true;
        }

        // Folds the child's root-motion offset into the Player: the offset is rotated by the
        // Player's yaw, added, and Y is pinned to the floor height. For example, yaw 90 turns a
        // child offset of (0,0,1) into (1,0,0).
        Quaternion rotate = Quaternion.AngleAxis(playerObj.transform.localEulerAngles.y, Vector3.up);
        Vector3 rotatedTranslation = rotate * playerAnimator.transform.localPosition;
        // With dontChangeYUntilEnd, folding is skipped here and during the extra wait. The final
        // fold after the loop still runs.
        if (!dontChangeYUntilEnd)
        {
            playerObj.transform.localPosition += rotatedTranslation;
            playerObj.transform.localPosition = new Vector3(playerObj.transform.localPosition.x, -0.9996f, playerObj.transform.localPosition.z);
            playerObj.transform.localEulerAngles += playerAnimator.transform.localEulerAngles;
            playerAnimator.transform.localPosition = new Vector3(0, 0, 0);
            playerAnimator.transform.localEulerAngles = new Vector3(0, 0, 0);
        }
        if (!dream) RoomCameraTrigger.SetActive(true);
        time = 0;
        while (time < additionalTimeBeforeInput)
        {
            if (!dontChangeYUntilEnd)
            {
                rotate = Quaternion.AngleAxis(playerObj.transform.localEulerAngles.y, Vector3.up);
                rotatedTranslation = rotate * playerAnimator.transform.localPosition;
                playerObj.transform.localPosition += rotatedTranslation;
                playerObj.transform.localPosition = new Vector3(playerObj.transform.localPosition.x, -0.9996f, playerObj.transform.localPosition.z);
                playerObj.transform.localEulerAngles += playerAnimator.transform.localEulerAngles;
                playerAnimator.transform.localPosition = new Vector3(0, 0, 0);
                playerAnimator.transform.localEulerAngles = new Vector3(0, 0, 0);
            }
            time += Time.deltaTime;
            yield return null;
        }
        // Last fold before root motion is switched off, so the Player keeps where the animation
        // ended.
        rotate = Quaternion.AngleAxis(playerObj.transform.localEulerAngles.y, Vector3.up);
        rotatedTranslation = rotate * playerAnimator.transform.localPosition;
        playerObj.transform.localPosition += rotatedTranslation;
        playerObj.transform.localPosition = new Vector3(playerObj.transform.localPosition.x, -0.9996f, playerObj.transform.localPosition.z);
        playerObj.transform.localEulerAngles += playerAnimator.transform.localEulerAngles;
        playerAnimator.applyRootMotion = false;
        playerAnimator.transform.localPosition = new Vector3(0, 0, 0);
        playerAnimator.transform.localEulerAngles = new Vector3(0, 0, 0);
        // Returns the Player to physics control together with input.
        playerObj.GetComponent<Rigidbody>().isKinematic = false;
        InputManager.DeactiveInputs = false;
        BedTrigger.SetActive(true);
        // Starts the Update timer, which unlocks input after half a second if something locked it
        // again.
        FunctionEndedTimer = 0;
        FinishedOnsenSanCoroutine = true;
    }

    /// <summary>
    /// Variant for the post-onsen wake-up. It waits idle until one second before
    /// additionalTimeBeforeInput ends and folds root motion during that last second. It does not
    /// unlock input itself; Update's timed unlock does that through FinishedOnsenSanCoroutine.
    /// </summary>
    public IEnumerator StartWithAfterOnsenSanAnimation(string animationName, Vector3 playerPosition, Vector3 playerRotation, float duration,
        Camera camera = null, bool enableRootMotion = false, float additionalTimeBeforeInput = 0, AudioClip soundToPlay = null, bool dontChangeYUntilEnd = false)
    {
        BedTrigger.SetActive(false);
        GameObject playerObj = GameObject.Find("Player");
        playerObj.transform.localPosition = playerPosition;
        playerObj.transform.localEulerAngles = playerRotation;
        Animator playerAnimator = playerObj.transform.GetChild(0).GetComponent<Animator>();
        playerAnimator.applyRootMotion = enableRootMotion;
        InputManager.DeactiveInputs = true;
        if (!dream) RoomCameraTrigger.SetActive(false);
        if (camera != null)
        {
            Debug.Log("Disabling normal Room Camera");
            RoomCamera.enabled = false;
            camera.enabled = true;
        }

        float time = 0;
        if (soundToPlay != null)
        {
            AudioSourceToPlayClips.clip = soundToPlay;
            AudioSourceToPlayClips.Play();
        }

        playerAnimator.Play(animationName);
        while (time < duration)
        {
            time += Time.deltaTime;
            InputManager.DeactiveInputs = true;
            if (camera != null)
            {
                if (RoomCamera.enabled || !camera.enabled)
                {
                    camera.enabled = true;
                    RoomCamera.enabled = false;
                }
            }
            yield return null;
        }

        if (camera != null)
        {
            camera.enabled = false;
            RoomCamera.enabled = true;
        }
        if (!dream) RoomCameraTrigger.SetActive(true);
        time = 0;
        // With 37.43 passed in, this idle wait lasts 36.43 s.
        while (time < (additionalTimeBeforeInput - 1.0f))
        {
            time += Time.deltaTime;
            yield return null;
        }
        playerAnimator.applyRootMotion = false;

        Quaternion rotate = Quaternion.AngleAxis(playerObj.transform.localEulerAngles.y, Vector3.up);
        Vector3 rotatedTranslation = rotate * playerAnimator.transform.localPosition;
        // time continues from the idle wait, so this folding loop covers the final second.
        while (time < additionalTimeBeforeInput)
        {
            rotate = Quaternion.AngleAxis(playerObj.transform.localEulerAngles.y, Vector3.up);
            rotatedTranslation = rotate * playerAnimator.transform.localPosition;
            playerObj.transform.localPosition += rotatedTranslation;
            playerObj.transform.localPosition = new Vector3(playerObj.transform.localPosition.x, -0.9996f, playerObj.transform.localPosition.z);
            playerObj.transform.localEulerAngles += playerAnimator.transform.localEulerAngles;
            playerAnimator.applyRootMotion = false;
            playerAnimator.transform.localPosition = new Vector3(0, 0, 0);
            playerAnimator.transform.localEulerAngles = new Vector3(0, 0, 0);
            time += Time.deltaTime;
            yield return null;
        }
        playerAnimator.applyRootMotion = false;
        rotate = Quaternion.AngleAxis(playerObj.transform.localEulerAngles.y, Vector3.up);
        rotatedTranslation = rotate * playerAnimator.transform.localPosition;
        playerObj.transform.localPosition += rotatedTranslation;
        playerObj.transform.localPosition = new Vector3(playerObj.transform.localPosition.x, -0.9996f, playerObj.transform.localPosition.z);
        playerObj.transform.localEulerAngles += playerAnimator.transform.localEulerAngles;
        playerAnimator.transform.localPosition = new Vector3(0, 0, 0);
        playerAnimator.transform.localEulerAngles = new Vector3(0, 0, 0);
        BedTrigger.SetActive(true);

        // RoomCamera is turned on even when no sequence camera was passed.
        RoomCamera.enabled = true;
        FinishedOnsenSanCoroutine = true;
    }

    /// <summary>
    /// Starts an idle loop animation and returns after a half-second hold. The loop keeps playing
    /// until EndLoop sets FinishStartLoop. Input stays locked, and movement is disabled from here
    /// on.
    /// </summary>
    public IEnumerator StartWithAnimationLoop(string animationName, Vector3 playerPosition, Vector3 playerRotation, Camera camera = null, bool enableRootMotion = false,GameObject extraObject = null, AudioClip SoundToPlay = null)
    {
        if (!dream) BedTrigger.SetActive(false);
        GameObject playerObj = GameObject.Find("Player");
        playerObj.transform.localPosition = playerPosition;
        playerObj.transform.localEulerAngles = playerRotation;
        Animator playerAnimator = playerObj.transform.GetChild(0).GetComponent<Animator>();
        Animator extraAnimator = null;
        // Keeps the animator in its loop state until EndLoop sets this to true.
        playerAnimator.SetBool("FinishStartLoop", false);
        playerAnimator.applyRootMotion = enableRootMotion;
        InputManager.DeactiveInputs = true;
        if (!dream) RoomCameraTrigger.SetActive(false);
        if (camera != null)
        {
            Debug.Log("Disabling normal Room Camera");
            RoomCamera.enabled = false;
            camera.enabled = true;
        }

        float time = 0;
        playerObj.transform.localPosition = playerPosition;
        playerObj.transform.localEulerAngles = playerRotation;
        time = 0;
        if(extraObject != null)
        {
            extraObject.SetActive(true);
            extraAnimator = extraObject.GetComponent<Animator>();
            extraAnimator.applyRootMotion = enableRootMotion;
            extraObject.transform.position = playerPosition;
            extraObject.transform.localEulerAngles = playerRotation;
            extraAnimator.SetBool("FinishStartLoop", false);
            // Stored so EndLoop can release this prop's loop as well.
            this.extraObject = extraObject;
            extraAnimator.Play(animationName);
            playerAnimator.Play(animationName);
        }
        else
        {
            playerAnimator.Play(animationName);
        }

        if (SoundToPlay)
        {
            AudioSourceToPlayClips.clip = SoundToPlay;
            AudioSourceToPlayClips.Play();
        }

        // Pins the pose and camera for half a second while the animation settles into its loop.
        while (time < 0.5f)
        {
            playerObj.transform.localPosition = playerPosition;
            playerObj.transform.localEulerAngles = playerRotation;
            time += Time.deltaTime;
            InputManager.DeactiveInputs = true;
            if (camera != null)
            {
                if (RoomCamera.enabled || !camera.enabled)
                {
                    camera.enabled = true;
                    RoomCamera.enabled = false;
                }
            }

            yield return null;
        }
        LoopingCamera = camera;

        Quaternion rotate = Quaternion.AngleAxis(playerObj.transform.localEulerAngles.y, Vector3.up);
        Vector3 rotatedTranslation = rotate * playerAnimator.transform.localPosition;
        // Cleared so that EndLoop's ViolentWakeUpIdle wait starts from false.
        ScriptableBooleanForYReset.BoolValue = false;
        InputManager.DisableMovements = true;
        // InputManager code will set this to false as soon as the player presses a button
    }

    /// <summary>
    /// Same as StartWithAnimationLoop, except it only enables the given camera. It neither disables
    /// RoomCamera nor re-applies the camera during the hold.
    /// </summary>
    public IEnumerator StartWithAnimationLoopWithScriptable(string animationName, Vector3 playerPosition, Vector3 playerRotation, Camera camera = null, bool enableRootMotion = false, GameObject extraObject = null, AudioClip SoundToPlay = null)
    {
        if (!dream) BedTrigger.SetActive(false);
        GameObject playerObj = GameObject.Find("Player");
        playerObj.transform.localPosition = playerPosition;
        playerObj.transform.localEulerAngles = playerRotation;
        Animator playerAnimator = playerObj.transform.GetChild(0).GetComponent<Animator>();
        Animator extraAnimator = null;
        playerAnimator.SetBool("FinishStartLoop", false);
        playerAnimator.applyRootMotion = enableRootMotion;
        InputManager.DeactiveInputs = true;
        if (!dream) RoomCameraTrigger.SetActive(false);
        if (camera != null)
        {
            camera.enabled = true;
        }

        float time = 0;
        playerObj.transform.localPosition = playerPosition;
        playerObj.transform.localEulerAngles = playerRotation;
        time = 0;
        if (extraObject != null)
        {
            extraObject.SetActive(true);
            extraAnimator = extraObject.GetComponent<Animator>();
            extraAnimator.applyRootMotion = enableRootMotion;
            extraObject.transform.position = playerPosition;
            extraObject.transform.localEulerAngles = playerRotation;
            extraAnimator.SetBool("FinishStartLoop", false);
            this.extraObject = extraObject;
            extraAnimator.Play(animationName);
            playerAnimator.Play(animationName);
        }
        else
        {
            playerAnimator.Play(animationName);
        }

        if (SoundToPlay)
        {
            AudioSourceToPlayClips.clip = SoundToPlay;
            AudioSourceToPlayClips.Play();
        }

        while (time < 0.5f)
        {
            playerObj.transform.localPosition = playerPosition;
            playerObj.transform.localEulerAngles = playerRotation;
            time += Time.deltaTime;
            InputManager.DeactiveInputs = true;
            yield return null;
        }
        LoopingCamera = camera;

        Quaternion rotate = Quaternion.AngleAxis(playerObj.transform.localEulerAngles.y, Vector3.up);
        Vector3 rotatedTranslation = rotate * playerAnimator.transform.localPosition;
        ScriptableBooleanForYReset.BoolValue = false;
        InputManager.DisableMovements = true;
        // InputManager code will set this to false as soon as the player presses a button
    }

    /// <summary>
    /// Starts EndLoop without clearing Looping, unlike EndLooping.
    /// </summary>
    public void StartEndLoop()
    {
        Debug.Log($"Start end loop routine {Time.time}");
        StartCoroutine(EndLoop());
    }

    /// <summary>
    /// Releases the current loop. It waits a per-loop time, or for ScriptableBooleanForYReset in
    /// the intro case, then restores the room camera and folds root motion for timeAfterCamera
    /// seconds. Finally it frees the Player and fires OnAnimDoneEvents.
    /// </summary>
    public IEnumerator EndLoop()
    {
        InputManager.DisableMovements = false;
        InputManager.DeactiveInputs = true;

        GameObject playerObj = GameObject.Find("Player");
        Animator playerAnimator = playerObj.transform.GetChild(0).GetComponent<Animator>();

        float timeBeforeCamera = 0;
        float timeAfterCamera = 0;
        // Time left in the current state: a 2 s clip at speed 1 with normalizedTime 0.25 leaves 2
        // - 0.5 = 1.5 s. A normalizedTime above 1 subtracts a flat 1.0 instead.
        AnimatorStateInfo stateInfo = playerAnimator.GetCurrentAnimatorStateInfo(0);
        float currentLength = stateInfo.length / stateInfo.speed;
        float currentRemainingTime = currentLength - (stateInfo.normalizedTime > 1.0f ? 1.0f : (stateInfo.normalizedTime * currentLength));
        timeBeforeCamera = currentRemainingTime;
        AudioClip audio = null;
        // Adds the exit length for each loop. Floor1 with 1.5 s left waits 1.5 + 3.533 = 5.033 s
        // before the camera swap.
        switch (currentStartingLoop)
        {
            case StartingLoop.ViolentWakeUpIdle:
                timeBeforeCamera = 0; // Don't add time before camera
                timeBeforeCamera += 3f; // Adding 3f after scriptable (5.183s)
                timeAfterCamera += 2.6f; // Adding 2.6f after timeBeforecamera
                audio = IntroAfterLoopAudio;
                AudioSourceToPlayClips.clip = audio;
                break;
            case StartingLoop.Bed:
                timeBeforeCamera += 9.49f;
                timeAfterCamera += 1.493f;
                break;
            case StartingLoop.Floor1:
            case StartingLoop.Floor2:
                timeBeforeCamera += 3.533f;
                timeAfterCamera += 0f;
                break;
            case StartingLoop.Kotatsu:
                timeBeforeCamera += 2.983f;
                break;
            case StartingLoop.OutsideWall:
                timeBeforeCamera += 3.667f;
                break;
            default:
                break;
        }

        // Lets the player animator, and any stored prop, leave the loop state.
        playerAnimator.SetBool("FinishStartLoop", true);
        if (extraObject != null) extraObject.GetComponent<Animator>().SetBool("FinishStartLoop", true);

        Quaternion rotate = Quaternion.AngleAxis(playerObj.transform.localEulerAngles.y, Vector3.up);
        Vector3 rotatedTranslation = rotate * playerAnimator.transform.localPosition;
        Debug.Log("Finishing Start loop");
        float time = 0;
        Debug.Log($"Time before camera: {timeBeforeCamera}");
        // The intro loop waits for the scriptable flag, and its computed timeBeforeCamera is only
        // logged.
        if (currentStartingLoop == StartingLoop.ViolentWakeUpIdle)
        {
            while (!ScriptableBooleanForYReset.BoolValue)
            {
                yield return null;
            }
        }
        else
        {
            while (time < (timeBeforeCamera))
            {
                time += Time.deltaTime;
                yield return null;
            }
        }

        Debug.Log($"Starting time after camera. Time: {Time.time}");
        // Gives the view back to RoomCamera only when a loop camera was used. Camera-less loops
        // never turned it off.
        if (LoopingCamera) LoopingCamera.enabled = false;
        if (!dream) RoomCameraTrigger.SetActive(true);
        Debug.Log("Check for turning on room camera");
        if (LoopingCamera != null)
        {
            Debug.Log($"Turn on room camera");
            RoomCamera.gameObject.SetActive(true);
            RoomCamera.enabled = true;
        }

        time = 0;

        Debug.Log($"Time after camera - whileloop: {Time.time}");
        // Folds root motion every frame for timeAfterCamera seconds. A value of 0, as for the
        // floor loops, skips straight to the final fold.
        while (time < (timeAfterCamera))
        {
            rotate = Quaternion.AngleAxis(playerObj.transform.localEulerAngles.y, Vector3.up);
            rotatedTranslation = rotate * playerAnimator.transform.localPosition;
            playerObj.transform.localPosition += rotatedTranslation;
            playerObj.transform.localPosition = new Vector3(playerObj.transform.localPosition.x, -0.9996f, playerObj.transform.localPosition.z);
            playerObj.transform.localEulerAngles += playerAnimator.transform.localEulerAngles;
            playerAnimator.transform.localPosition = new Vector3(0, 0, 0);
            playerAnimator.transform.localEulerAngles = new Vector3(0, 0, 0);
            time += Time.deltaTime;
            yield return null;
        }
        Debug.Log($"Finished time after camera.");
        rotate = Quaternion.AngleAxis(playerObj.transform.localEulerAngles.y, Vector3.up);
        rotatedTranslation = rotate * playerAnimator.transform.localPosition;
        playerObj.transform.localPosition += rotatedTranslation;
        playerObj.transform.localPosition = new Vector3(playerObj.transform.localPosition.x, -0.9996f, playerObj.transform.localPosition.z);
        playerObj.transform.localEulerAngles += playerAnimator.transform.localEulerAngles;
        playerAnimator.applyRootMotion = false;
        playerAnimator.transform.localPosition = new Vector3(0, 0, 0);
        playerAnimator.transform.localEulerAngles = new Vector3(0, 0, 0);
        // Returns the Player to physics. Input is left locked here; OnAnimDoneEvents is the last
        // step.
        playerObj.GetComponent<Rigidbody>().isKinematic = false;
        if (!dream) BedTrigger.SetActive(true);
        OnAnimDoneEvents.Invoke();
    }
}
