/*
 * Toggles a wearable mask effect. Update checks input and player state each frame and sets the
 * MaskIsOn property, whose setter runs WearMask or RemoveMask only when the value really changes.
 * Wearing slows the player, loops an audio clip, halves the music volume, swaps in the mask
 * post-processing profile and starts HeartBeat, which pulses vignette and chromatic aberration;
 * RemoveMask restores each of these from saved originals. While the mask is on, trigger contacts
 * are passed on through the inspector events, and the public handlers filter colliders by name,
 * tag or parent. Start must run first, because it caches the profile, audio source and cutscene
 * objects that these steps use.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Playables;
using UnityEngine.PostProcessing;
using UnityEngine.Timeline;

public class UboaMaskController : MonoBehaviour
{
    [System.Serializable]
    public class MaskTriggerEvent : UnityEvent<Collider>
    {
    }

    public static float OriginalMusicVolumedB = 0;

    /// <summary>
    /// Backing field of MaskIsOn; writing it directly skips WearMask and RemoveMask.
    /// </summary>
    public bool maskIsOn;
    bool whitetoutInProgress;
    /// <summary>
    /// The setter's change test reads this value, not maskIsOn; the setter assigns both together.
    /// </summary>
    public bool previousMaskIsOn;
    GameObject MaskItem;

    public UnityEvent EventOnWearMask;
    public UnityEvent EventOnRemoveMask;
    public MaskTriggerEvent EventOnTriggerEnter;
    public MaskTriggerEvent EventOnTriggerExit;

    public List<GameObject> ObjectsToDisableOnWear;
    /// <summary>
    /// Eyes inverted by MakeEyesRunAway. The list is created on first use and emptied by
    /// RestoreEyesBehaviour.
    /// </summary>
    List<StateController> EyesToReturnToNormalOnRemoveMask;

    Transform FadeCircle;
    Transform FadeFull;
    Transform WhiteoutCutSceneParent;
    TimelineAsset WhiteOutCutSceneTimeline;
    PlayableDirector WhiteOutCutSceneDirector;

    public ScriptableAudioClip EvilSoundsClip;
    AudioSource EvilSoundsAudioSource;
    /// <summary>
    /// The volume and loop state saved by WearMask, which RemoveMask puts back.
    /// </summary>
    float EvilSoundsAudioSourceOriginalVol;
    bool AudioSourceOriginalLoopState;

    PostProcessingProfile UboaMaskPostProcessing;
    /// <summary>
    /// The camera's own profile, kept so that RemovePostProcessing can swap it back.
    /// </summary>
    PostProcessingProfile OriginalPostProcessing;
    protected PostProcessingBehaviour MainCameraPostBehaviour;

    [Header("PostProcessing")]
    public float ExposureOffset;

    /// <summary>
    /// Kept so that a running pulse can be stopped before another starts, and on removal.
    /// </summary>
    Coroutine HeartBeatCoroutine;
    /// <summary>
    /// The camera that got the mask profile; Update compares it with Camera.main and re-applies the
    /// profile when the main camera changes.
    /// </summary>
    Camera activeCamera;
    public bool UseSpecificCamera;
    public bool EnablePostProcessingOnWear;
    /// <summary>
    /// Enabled state of the camera's PostProcessingBehaviour before wearing, restored on removal.
    /// </summary>
    bool PostProEnabledOriginalState;
    public Camera SpecificCamera;

    Transform GhostTransform;
    /// <summary>
    /// The two flags make each ghost coroutine wait for the other to finish, and GhostOriginalZ is
    /// where the return movement stops.
    /// </summary>
    bool movingOutGhost;
    bool movingInGhost;
    float GhostOriginalZ;
    float GhostOriginalYRotation;
    Vector3 GhostOriginalEulerAngles;
    NPC GhostNPC;

    public bool AllowWearingMask = true;
    /// <summary>
    /// Multiplier on base speeds while wearing: 4.5 becomes 3.825 for PlayerBehaviour, and run/walk
    /// 2/1 become 1.7/0.85 for CharacterController3D.
    /// </summary>
    public float WalkingSpeed = 0.85f;
    /// <summary>
    /// Start overwrites this with the cutscene timeline's duration.
    /// </summary>
    public float ReadTimelineDuration = 1f;
    /// <summary>
    /// HeartBeat moves each intensity from its min to its max and back.
    /// </summary>
    public float minVignetteIntensity = 0.304f;
    public float maxVignetteIntensity = 0.32f;
    public float minChromaticAberrationIntensity = 0.5f;
    public float maxChromaticAberrationIntensity = 1f;
    /// <summary>
    /// The rest between pulses is drawn from this range in seconds; each beat rises over
    /// BeatHoldTime and falls over SecondBeatTime.
    /// </summary>
    public float minHeartBeatWait = 2f;
    public float maxHeartBeatWait = 5f;
    public float BeatHoldTime = 0.12f;
    public float SecondBeatTime = 0.2f;

    public bool AllowWearingMaskField
    {
        get { return AllowWearingMask; }
        set
        {
            // Withdrawing permission also takes off a worn mask; granting it does not put one on.
            AllowWearingMask = value;
            if (!AllowWearingMask && MaskIsOn)
            {
                MaskIsOn = false;
            }
        }
    }

    public bool MaskIsOn
    {
        get { return maskIsOn; }
        set
        {
            // Repeated writes of the same value cause no side effects.
            if (previousMaskIsOn == value)
                return;

            // Blocks wearing while it is not allowed, but always lets removal through.
            if (value && !AllowWearingMask)
                return;

            previousMaskIsOn = value;
            maskIsOn = value;

            if (maskIsOn)
                WearMask();
            else
                RemoveMask();
        }
    }

    public bool UseSpecificCameraField
    {
        get { return UseSpecificCamera; }
        set { UseSpecificCamera = value; }
    }

    void WearMask()
    {
        // MaskItem is looked up only for PlayerBehaviour; with CharacterController3D it keeps its
        // earlier value.
        if (PlayerBehaviour.PlayerBehaviourInstance != null)
        {
            MaskItem = PlayerBehaviour.PlayerBehaviourInstance.Container.Find("Mask").gameObject;
        }

        EventOnWearMask.Invoke();

        foreach (GameObject obj in ObjectsToDisableOnWear)
        {
            obj.SetActive(false);
        }

        // Two player types are handled; Update only turns the mask on after confirming that one of
        // them exists.
        if (PlayerBehaviour.PlayerBehaviourInstance != null)
        {
            PlayerBehaviour.PlayerBehaviourInstance.Anim.SetBool("Mask", true);
            PlayerBehaviour.PlayerBehaviourInstance.moveSpeed = 4.5f * WalkingSpeed;
        }
        else
        {
            CharacterController3D.Instance.anim.SetBool("Mask", true);
            CharacterController3D.Instance.maxRunSpeed = 2f * WalkingSpeed;
            CharacterController3D.Instance.maxWalkSpeed = 1f * WalkingSpeed;
        }

        // Loop flag and volume are saved before being overridden; the clip itself is not restored.
        EvilSoundsAudioSource.clip = EvilSoundsClip.Clip;
        AudioSourceOriginalLoopState = EvilSoundsAudioSource.loop;
        EvilSoundsAudioSource.loop = true;
        EvilSoundsAudioSourceOriginalVol = EvilSoundsAudioSource.volume;
        EvilSoundsAudioSource.volume = 0.7f;

        GameManagerScript.Instant.StartUboaVignette();
        LowerMusicVol();
        EvilSoundsAudioSource.Play();
        ApplyPostprocessing();

        // Stops any running pulse first, so that only one HeartBeat writes to the profile.
        if (HeartBeatCoroutine != null)
        {
            StopCoroutine(HeartBeatCoroutine);
        }
        HeartBeatCoroutine = StartCoroutine(HeartBeat());
    }

    void ApplyPostprocessing()
    {
        // Update calls this again whenever Camera.main differs from activeCamera.
        activeCamera = UseSpecificCamera ? SpecificCamera : Camera.main;
        MainCameraPostBehaviour = UseSpecificCamera
            ? SpecificCamera.GetComponent<PostProcessingBehaviour>()
            : Camera.main.GetComponent<PostProcessingBehaviour>();

        PostProEnabledOriginalState = MainCameraPostBehaviour.enabled;
        MainCameraPostBehaviour.enabled = true;

        // If the camera already uses the mask profile, a repeated apply keeps the saved original
        // instead of recording the mask profile as the original.
        if (MainCameraPostBehaviour.profile != UboaMaskPostProcessing)
        {
            OriginalPostProcessing = MainCameraPostBehaviour.profile;
        }
        MainCameraPostBehaviour.profile = UboaMaskPostProcessing;

        // The settings are structs, so each is copied, changed and assigned back. Exposure is the
        // original post-exposure plus ExposureOffset, so 0.5 with an offset of -1 gives -0.5.
        ColorGradingModel.Settings colorGrading = UboaMaskPostProcessing.colorGrading.settings;
        colorGrading.basic.postExposure = OriginalPostProcessing.colorGrading.settings.basic.postExposure + ExposureOffset;
        UboaMaskPostProcessing.colorGrading.settings = colorGrading;

        // The pulse starts at its minimum, the same resting state that HeartBeat returns to.
        VignetteModel.Settings vignette = UboaMaskPostProcessing.vignette.settings;
        vignette.intensity = minVignetteIntensity;
        ChromaticAberrationModel.Settings chromAb = UboaMaskPostProcessing.chromaticAberration.settings;
        chromAb.intensity = minChromaticAberrationIntensity;
        ApplyHeartBeatSettings(vignette, chromAb);
    }

    void RemovePostProcessing()
    {
        // Relies on ApplyPostprocessing having set MainCameraPostBehaviour and
        // OriginalPostProcessing.
        MainCameraPostBehaviour.profile = OriginalPostProcessing;
        MainCameraPostBehaviour.enabled = PostProEnabledOriginalState;
    }

    /// <summary>
    /// The changed intensities reach the shared profile only when the copied structs are written
    /// back here.
    /// </summary>
    void ApplyHeartBeatSettings(VignetteModel.Settings vignette, ChromaticAberrationModel.Settings chromAb)
    {
        UboaMaskPostProcessing.vignette.settings = vignette;
        UboaMaskPostProcessing.chromaticAberration.settings = chromAb;
    }

    IEnumerator HeartBeat()
    {
        // Works on local struct copies and pushes them back through ApplyHeartBeatSettings after
        // each change.
        VignetteModel.Settings vignette = UboaMaskPostProcessing.vignette.settings;
        vignette.intensity = minVignetteIntensity;
        ChromaticAberrationModel.Settings chromAb = UboaMaskPostProcessing.chromaticAberration.settings;
        chromAb.intensity = minChromaticAberrationIntensity;

        while (true)
        {
            // With the defaults, the rest lasts between 2 and 5 seconds.
            yield return new WaitForSeconds(Random.Range(minHeartBeatWait, maxHeartBeatWait));

            float random1 = Random.Range(0.95f, 1f);
            float random2 = Random.Range(0.95f, 1f);

            // Two beats: the second one peaks slightly weaker
            for (int beat = 0; beat < 2; beat++)
            {
                // In the rise phase t goes from 0 to 1 over BeatHoldTime, about 7 frames for 0.12
                // s at 60 fps. t can pass 1 on the last frame, but Mathf.Lerp clamps it.
                float timeToWait = BeatHoldTime;
                float timeCounter = 0f;
                while (timeCounter < timeToWait)
                {
                    yield return null;
                    timeCounter += Time.deltaTime;
                    float t = timeCounter / timeToWait;
                    vignette.intensity = Mathf.Lerp(minVignetteIntensity, maxVignetteIntensity, t);
                    chromAb.intensity = Mathf.Lerp(minChromaticAberrationIntensity, maxChromaticAberrationIntensity, t);
                    ApplyHeartBeatSettings(vignette, chromAb);
                }

                // The first beat peaks at full max. The second peaks at max times random2, so a
                // vignette max of 0.32 with random2 at 0.97 gives about 0.310.
                float peak = beat == 0 ? 1f : random2;
                vignette.intensity = maxVignetteIntensity * peak;
                chromAb.intensity = maxChromaticAberrationIntensity * peak;
                ApplyHeartBeatSettings(vignette, chromAb);

                // The fall phase, back to the minimum over SecondBeatTime, runs for both beats.
                timeToWait = SecondBeatTime;
                timeCounter = 0f;
                while (timeCounter < timeToWait)
                {
                    yield return null;
                    timeCounter += Time.deltaTime;
                    float t = timeCounter / timeToWait;
                    vignette.intensity = Mathf.Lerp(maxVignetteIntensity, minVignetteIntensity, t);
                    chromAb.intensity = Mathf.Lerp(maxChromaticAberrationIntensity, minChromaticAberrationIntensity, t);
                    ApplyHeartBeatSettings(vignette, chromAb);
                }

                // Snaps to the exact minimum, because the last lerp step may not land there.
                vignette.intensity = minVignetteIntensity;
                chromAb.intensity = minChromaticAberrationIntensity;
                ApplyHeartBeatSettings(vignette, chromAb);
            }
        }
    }

    void RemoveMask()
    {
        EventOnRemoveMask.Invoke();

        foreach (GameObject obj in ObjectsToDisableOnWear)
        {
            obj.SetActive(true);
        }

        if (PlayerBehaviour.PlayerBehaviourInstance != null)
            PlayerBehaviour.PlayerBehaviourInstance.Anim.SetBool("Mask", false);
        else
            CharacterController3D.Instance.anim.SetBool("Mask", false);

        // While PushableObject.IsPushing, the speed is left unchanged instead of being reset to
        // the base 4.5 or 1 and 2.
        if (!PushableObject.IsPushing)
        {
            if (PlayerBehaviour.PlayerBehaviourInstance != null)
            {
                PlayerBehaviour.PlayerBehaviourInstance.moveSpeed = 4.5f;
            }
            else
            {
                CharacterController3D.Instance.maxWalkSpeed = 1f;
                CharacterController3D.Instance.maxRunSpeed = 2f;
            }
        }

        // Restores the loop flag and volume saved by WearMask.
        EvilSoundsAudioSource.loop = AudioSourceOriginalLoopState;
        EvilSoundsAudioSource.Stop();
        EvilSoundsAudioSource.volume = EvilSoundsAudioSourceOriginalVol;

        RestoreMusicVol();
        RemovePostProcessing();

        // The mask profile keeps whatever intensity it reached, but the camera has already
        // switched back to its original profile.
        if (HeartBeatCoroutine != null)
        {
            StopCoroutine(HeartBeatCoroutine);
        }
    }

    void LowerMusicVol()
    {
        try
        {
            // Halves the linear music volume before converting it to decibels. Any exception is
            // logged, so the rest of WearMask still runs.
            GameManagerScript.Instant.Mixer.SetFloat("MusicVol", GameManagerScript.LinearToDecibel(GameManagerScript.Instant.CurrentGameSettings.MusicVolume * 0.5f));
        }
        catch (System.Exception e)
        {
            Debug.LogError("Couldn't lower music volume: " + e);
        }
    }

    void RestoreMusicVol()
    {
        try
        {
            // Reads the current settings value, so a volume change made while the mask is worn is
            // kept.
            GameManagerScript.Instant.Mixer.SetFloat("MusicVol", GameManagerScript.LinearToDecibel(GameManagerScript.Instant.CurrentGameSettings.MusicVolume));
        }
        catch (System.Exception e)
        {
            Debug.LogError("Couldn't restore music volume: " + e);
        }
    }

    public void SwapModels()
    {
    }

    void Whiteout()
    {
        if (FadeCircle == null || FadeFull == null)
        {
            Debug.LogError("Fade objects for Mafurako Whiteout not found.");
        }

        whitetoutInProgress = true;

        // The fade objects are parented to the main camera, placed 3 units ahead of it and turned
        // to face it, so they follow the view.
        Transform cameraTransform = Camera.main.transform;
        FadeCircle.parent = cameraTransform;
        FadeFull.parent = cameraTransform;
        FadeCircle.position = cameraTransform.position + cameraTransform.forward * 3f;
        FadeFull.position = cameraTransform.position + cameraTransform.forward * 3f;
        FadeCircle.LookAt(cameraTransform);
        FadeFull.LookAt(cameraTransform);

        WhiteOutCutSceneDirector.enabled = true;
        WhiteoutCutSceneParent.gameObject.SetActive(true);
        // The timeline restarts from zero on each whiteout.
        WhiteOutCutSceneDirector.time = 0d;
        WhiteOutCutSceneDirector.Play();
        Debug.Log("Started Mafura whiteout mini cutscene.");

        // Cleanup runs 0.1 s before the timeline ends, so for a 1.5 s timeline it runs after 1.4
        // s.
        StartCoroutine(DisableFadesAfterDelay(ReadTimelineDuration - 0.1f));
    }

    void Start()
    {
        // A shared profile asset whose settings ApplyPostprocessing and HeartBeat change.
        UboaMaskPostProcessing = BrightnessManager.Instance.UboaMaskPostProcessing;

        WhiteoutCutSceneParent = transform.Find("WhiteOutMiniCutscene");
        if (WhiteoutCutSceneParent == null)
        {
            Debug.LogError("WhiteOutMiniCutsceneObject not found!");
        }

        FadeCircle = WhiteoutCutSceneParent.Find("FadeCircle");
        FadeFull = WhiteoutCutSceneParent.Find("FadeFull");
        if (FadeCircle == null)
        {
            Debug.LogError("Fade Circle is null! ");
        }
        if (FadeFull == null)
        {
            Debug.LogError("Fade Full is null! ");
        }

        WhiteOutCutSceneDirector = WhiteoutCutSceneParent.GetComponent<PlayableDirector>();
        TimelineAsset timeline = (TimelineAsset)WhiteOutCutSceneDirector.playableAsset;
        if (timeline == null)
        {
            Debug.LogError("WhiteOutCutSceneTimeline is null! ");
        }
        Debug.Log("WhiteOutCutSceneTimeline duration is " + timeline.duration);
        // Replaces the inspector value with the timeline's length.
        ReadTimelineDuration = (float)timeline.duration;

        // The source for the looping clip; WearMask and RemoveMask both use it.
        EvilSoundsAudioSource = GetComponent<AudioSource>();
    }

    void Update()
    {
        // The mask is forced off when effects or movement are disabled or when neither player
        // controller exists, and nothing else runs.
        if (InputManager.DeactivateEffects || InputManager.DisableMovements ||
            (PlayerBehaviour.PlayerBehaviourInstance == null && CharacterController3D.Instance == null))
        {
            if (MaskIsOn)
                MaskIsOn = false;
            return;
        }

        // While inputs are blocked, the mask is removed if any present player animator is not in
        // the MaskIn state.
        if (InputManager.DeactiveInputs)
        {
            bool playerNotInMaskState = PlayerBehaviour.PlayerBehaviourInstance != null &&
                !PlayerBehaviour.PlayerBehaviourInstance.Anim.GetCurrentAnimatorStateInfo(0).IsName("MaskIn");
            bool controllerNotInMaskState = CharacterController3D.Instance != null &&
                !CharacterController3D.Instance.anim.GetCurrentAnimatorStateInfo(0).IsName("MaskIn");

            if (playerNotInMaskState || controllerNotInMaskState)
            {
                if (MaskIsOn)
                    MaskIsOn = false;
                return;
            }
        }

        if (Time.timeScale > 0f)
        {
            // Wearing needs the mask input held and no whiteout running. GameManagerScript must
            // report the UboaMask effect, and neither lantern nor umbrella input may be active.
            bool wantsMask = !MaskIsOn && InputManager.Mask && !whitetoutInProgress &&
                GameManagerScript.Instant.IsEffectPresent("UboaMask") &&
                !InputManager.Lantern && !InputManager.Umbrella;

            // PlayerBehaviour must use no other effect and stand on the ground;
            // CharacterController3D only needs to use no other effect.
            bool canWearMask = (PlayerBehaviour.PlayerBehaviourInstance != null &&
                    !PlayerBehaviour.PlayerBehaviourInstance.IsUsingAnyEffect(string.Empty) &&
                    PlayerBehaviour.PlayerBehaviourInstance.MyController.collisions.below) ||
                (CharacterController3D.Instance != null && !CharacterController3D.Instance.IsUsingAnyEffect(null));

            // Only one branch runs per frame, in this order: wear, remove on release, cancel when
            // airborne, then re-apply post-processing for a new main camera.
            if (wantsMask && canWearMask && !Mafurakontroller.TurnedIntoSnowman && !InputManager.DeactiveInputs)
            {
                Debug.Log("Turning mask on");
                MaskIsOn = true;
            }
            else if (MaskIsOn && !InputManager.Mask)
            {
                Debug.Log("Resetting mask");
                MaskIsOn = false;
            }
            else if (MaskIsOn && PlayerBehaviour.PlayerBehaviourInstance != null &&
                !PlayerBehaviour.PlayerBehaviourInstance.MyController.collisions.below)
            {
                // Airborne while masked: MaskCancel is raised, and ResetMaskCancel clears it and
                // removes the mask on the next frame.
                PlayerBehaviour.PlayerBehaviourInstance.Anim.SetBool("MaskCancel", true);
                StartCoroutine(ResetMaskCancel());
            }
            else if (MaskIsOn && Camera.main != activeCamera)
            {
                // Restores the previous camera's profile before applying the mask profile to the
                // new main camera.
                RemovePostProcessing();
                ApplyPostprocessing();
            }
        }
        else if (MaskIsOn && CanvasManager.Instance.IsMenuOpen())
        {
            // With time stopped and a menu open, the stored state is forced to true before
            // removal, so the camera's post-processing ends up enabled.
            PostProEnabledOriginalState = true;
            MaskIsOn = false;
        }
    }

    IEnumerator DisableFadesAfterDelay(float delay)
    {
        // Reparents the fade objects, stops and hides the cutscene, and clears whitetoutInProgress
        // so that the mask can be worn again.
        yield return new WaitForSeconds(delay);

        FadeCircle.parent = WhiteoutCutSceneParent;
        FadeFull.parent = WhiteoutCutSceneParent;
        WhiteOutCutSceneDirector.Stop();
        WhiteOutCutSceneDirector.enabled = false;
        WhiteoutCutSceneParent.gameObject.SetActive(false);
        whitetoutInProgress = false;
    }

    IEnumerator ResetMaskCancel()
    {
        // Waits one frame so that the animator can see MaskCancel before it is cleared.
        yield return null;
        PlayerBehaviour.PlayerBehaviourInstance.Anim.SetBool("MaskCancel", false);
        MaskIsOn = false;
    }

    public void KillAlleyDemon(Collider obj)
    {
        // Acts only on the AlleyDemon tag: it plays Die, hides the collider, eye and light, and
        // then destroys the StateController.
        if (obj.tag != "AlleyDemon")
            return;

        StateController stateController = obj.GetComponent<StateController>();
        stateController.MyAnimator.SetTrigger("Die");
        obj.GetComponent<BoxCollider>().enabled = false;
        stateController.Eyes.GetChild(0).gameObject.SetActive(false);
        stateController.MyAnimator.transform.GetComponentInChildren<FadeLight>().gameObject.SetActive(false);
        Destroy(stateController);

        try
        {
            // A missing AudioDie child throws here. The error is logged with the object as
            // context, and the kill still stands.
            obj.transform.Find("AudioDie").GetComponent<AudioSource>().Play();
        }
        catch (System.Exception)
        {
            Debug.LogError("Couldn't find AudioDie for object " + obj.name, obj.gameObject);
        }
    }

    public void MakeEyesRunAway(Collider obj)
    {
        if (obj.name != "Eye")
            return;

        StateController eye = obj.GetComponent<StateController>();
        // Inverts the eye's direction; the Exists check records each eye only once, so
        // RestoreEyesBehaviour resets each eye once.
        eye.InvertDriection = true;

        if (EyesToReturnToNormalOnRemoveMask == null)
        {
            EyesToReturnToNormalOnRemoveMask = new List<StateController>();
        }

        if (!EyesToReturnToNormalOnRemoveMask.Exists(stc => stc == eye))
        {
            EyesToReturnToNormalOnRemoveMask.Add(eye);
        }
    }

    public void KillFieldsPirori(Collider obj)
    {
        if (obj.name == "PI_Joint_Hips")
        {
            // GetKilled fires the final-hit event unless that component's hit delay is still
            // active.
            SetAnimationAfetrTotHits hits = obj.GetComponent<SetAnimationAfetrTotHits>();
            hits.GetKilled();
        }
    }

    /// <summary>
    /// Only NPCs under PiroriSmall or WalkingEye react.
    /// </summary>
    public void KillPiroriAndWalkingEye(Collider obj)
    {
        NPC npc = obj.GetComponent<NPC>();
        // Objects without a parent get a null name and never match.
        string parentName = obj.transform.parent != null ? obj.transform.parent.name : null;

        if (npc != null && (parentName == "PiroriSmall" || parentName == "WalkingEye"))
        {
            Debug.Log("<color=blue>Mask collided with object " + parentName + "</color>");
            npc.MaskEnter();
        }
    }

    public void HideGhost(Collider obj)
    {
        NPC npc = obj.GetComponent<NPC>();
        if (npc != null && obj.transform.parent != null && obj.transform.parent.name == "Ghost")
        {
            Debug.Log("<color=blue>Mask collided with object " + obj.transform.parent.name + "</color>");
            // Fades the ghost and moves its parent away; GhostNPC is kept so that ReturnGhost can
            // fade it back.
            npc.GetComponentInChildren<FadeObjectInOut>().FadeInOut();
            GhostNPC = npc;
            StartCoroutine(MoveGhostCoroutine(obj.transform.parent));
        }
    }

    IEnumerator MoveGhostCoroutine(Transform ghostTransform)
    {
        // Waits for a return in progress to finish before moving out again.
        while (movingInGhost)
        {
            yield return null;
        }

        GhostTransform = ghostTransform;
        GhostOriginalEulerAngles = GhostTransform.rotation.eulerAngles;
        movingOutGhost = true;
        GhostOriginalZ = GhostTransform.position.z;
        GhostOriginalYRotation = GhostTransform.rotation.y;

        // Moves 15 units toward -Z at 15 units per second, about one second; the clamp stops
        // exactly at targetZ.
        float targetZ = GhostOriginalZ - 15f;
        while (GhostTransform.position.z > targetZ)
        {
            yield return null;
            Vector3 position = GhostTransform.position;
            GhostTransform.position = new Vector3(position.x, position.y, position.z - 15f * Time.deltaTime);
            if (GhostTransform.position.z < targetZ)
            {
                GhostTransform.position = new Vector3(GhostTransform.position.x, GhostTransform.position.y, targetZ);
            }
        }

        // Sets the Y rotation to 0 and keeps X and Z from the start of the move.
        GhostTransform.rotation = Quaternion.Euler(GhostOriginalEulerAngles.x, 0f, GhostOriginalEulerAngles.z);
        movingOutGhost = false;
    }

    IEnumerator ReturnGhostCoroutine()
    {
        // Waits for the outward move, which set the GhostOriginalZ this return aims for.
        while (movingOutGhost)
        {
            yield return null;
        }

        movingInGhost = true;

        float targetZ = GhostOriginalZ;
        while (GhostTransform.position.z < targetZ)
        {
            yield return null;
            Vector3 position = GhostTransform.position;
            GhostTransform.position = new Vector3(position.x, position.y, position.z + 15f * Time.deltaTime);
            if (GhostTransform.position.z > targetZ)
            {
                GhostTransform.position = new Vector3(GhostTransform.position.x, GhostTransform.position.y, targetZ);
            }
        }

        GhostTransform.rotation = Quaternion.Euler(GhostOriginalEulerAngles.x, 0f, GhostOriginalEulerAngles.z);
        movingInGhost = false;
        // Cleared so that ReturnGhost does nothing until HideGhost runs again.
        GhostTransform = null;
    }

    public void ReturnGhost()
    {
        // Returns early unless MoveGhostCoroutine has set GhostTransform.
        if (GhostTransform == null)
            return;

        GhostNPC.GetComponentInChildren<FadeObjectInOut>().FadeInOut();
        StartCoroutine(ReturnGhostCoroutine());
    }

    public void RestoreEyesBehaviour()
    {
        // Null until MakeEyesRunAway has run at least once.
        if (EyesToReturnToNormalOnRemoveMask == null)
            return;

        foreach (StateController eye in EyesToReturnToNormalOnRemoveMask)
        {
            eye.InvertDriection = false;
        }
        EyesToReturnToNormalOnRemoveMask.Clear();
    }

    void OnTriggerEnter(Collider other)
    {
        // Contacts are passed on only while the mask is on; entering or leaving while it is off
        // has no effect.
        if (!maskIsOn)
            return;

        EventOnTriggerEnter.Invoke(other);
    }

    void OnTriggerExit(Collider other)
    {
        if (!maskIsOn)
            return;

        EventOnTriggerExit.Invoke(other);
    }
}
