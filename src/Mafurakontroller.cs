/*
 * Switches the player between a normal model and a scarf-wearing model, covering each switch with
 * a short whiteout cutscene. Update turns the Mafura input into a toggle of MafuraIsOn, and a
 * change starts Whiteout. Whiteout pins two fade sprites in front of the camera, plays the
 * cutscene timeline with one output track muted, and schedules DisableFadesAfterDelay to undo it
 * all. The model swap itself happens in the public SwapModels (called here only from Awake), which
 * rebinds the player controller, hamster, flute and camera to the chosen model. The static
 * mafuraIsOn carries the state between instances, and the awoken flag decides whether a swap is
 * deferred by a frame or may use the snowman variant.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.Playables;
using UnityEngine.Timeline;
using UnityEngine.Events;

public class Mafurakontroller : MonoBehaviour
{
    /// <summary>
    /// The setter compares against previousMafuraIsOn, not the static flag, and acts only on a
    /// change: it stores the value in both fields and starts a whiteout. The getter reads the
    /// static field.
    /// </summary>
    public bool MafuraIsOn
    {
        get
        {
            return mafuraIsOn;
        }
        set
        {
            if (previousMafuraIsOn != value)
            {
                previousMafuraIsOn = value;
                mafuraIsOn = value;

                if (mafuraIsOn)
                {
                    WearMafura();
                }
                else
                {
                    RemoveMafura();
                }
            }
        }
    }

	/// <summary>
	/// Static, so every instance shares it and it outlives this component; Awake reads it to
	/// restore the scarf model, and ForceReinitialize, SwapModels and the timeline binders read it
	/// to choose a model.
	/// </summary>
	public static bool mafuraIsOn = false;
    /// <summary>
    /// The change check for the MafuraIsOn setter. Awake copies the static state into it so the
    /// next toggle flips away from the restored state.
    /// </summary>
    public bool previousMafuraIsOn = false;

    /// <summary>
    /// Set by both whiteout methods and cleared by DisableFadesAfterDelay; while true, Update
    /// ignores the Mafura input.
    /// </summary>
    bool whitetoutInProgress = false;
    /// <summary>
    /// While true, SwapModels raises EventOnWhiteoutWithoutSwap instead of swapping; cleared when
    /// the fades are disabled.
    /// </summary>
    bool whiteOutWithoutSwap = false;

    /// <summary>
    /// When true and Awake has finished, putting the scarf on shows SnowMan instead of
    /// MafuraMadotsuki and locks movement, flute and pinch input.
    /// </summary>
    public bool TurnIntoSnowman = false;

    /// <summary>
    /// Mirrors whether the snowman is currently shown; Awake resets it to false.
    /// </summary>
    public static bool TurnedIntoSnowman = false;

    public bool TurnIntoSnowmanField
    {
        get
        {
            return TurnIntoSnowman;
        }
        set
        {
            TurnIntoSnowman = value;
        }
    }

    /// <summary>
    /// When true, each swap points the main camera's CameraBehaviour at the new model's
    /// PlayerCameraTarget child.
    /// </summary>
    public bool SetCameraTarget = false;

    /// <summary>
    /// Awake expects each model to have a PlayerCameraTarget child and an EffectContainer child;
    /// the scarf model needs EffectContainer/Hamster, while the normal one may hold Hamster
    /// directly.
    /// </summary>
    public GameObject NormalMadotsuki;
    public GameObject MafuraMadotsuki;
    public GameObject SnowMan;

    [Header("Events")]
    public UnityEvent EventOnWearMafura;
    public UnityEvent EventOnRemoveMafura;
    public UnityEvent EventOnStartTimeline;
    public UnityEvent EventOnFinishTimeline;
    public UnityEvent EventOnWhiteoutWithoutSwap;
    public UnityEvent EventOnStartWithMafura;

    /// <summary>
    /// Children of the WhiteOutMiniCutscene object; reparented to the camera while a whiteout plays
    /// and returned afterwards.
    /// </summary>
    Transform FadeCircle;
    Transform FadeFull;

    Transform WhiteoutCutSceneParent;

    TimelineAsset WhiteOutCutSceneTimeline;

    PlayableDirector WhiteOutCutSceneDirector;

    HamsterController HamsaControl;
    FluteControl FluteController;
    ShowAndHide MafuraHamsaShowHide;
    ShowAndHide MadotsukiHamsaShowHide;

    Transform MafuraCameraTarget;
    Transform NormalCameraTarget;

    /// <summary>
    /// Overwritten in Awake with the timeline length; the cleanup waits this minus 0.1 s, so a 1.5
    /// s timeline is stopped at 1.4 s.
    /// </summary>
    public float ReadTimelineDuration = 1f;

    /// <summary>
    /// Both directions run the same whiteout; SwapModels later picks the direction from which model
    /// is active.
    /// </summary>
    void WearMafura ()
    {
        Whiteout();
    }

    void RemoveMafura ()
    {
        Whiteout();
    }

    /// <summary>
    /// Deferred scarf-on swap, used while awoken is false; waiting one frame lets the swap run
    /// after Awake has returned. It always binds the scarf model: effect container, first sibling
    /// position, animators for hamster and flute, rotation copied from the normal model, camera
    /// target, then the wear event.
    /// </summary>
    IEnumerator SwapAfterFrame ()
    {
        yield return null;
        if (PlayerBehaviour.PlayerBehaviourInstance != null)
        {
            PlayerBehaviour.PlayerBehaviourInstance.Container = MafuraMadotsuki.transform.Find("EffectContainer");
            MafuraMadotsuki.transform.SetAsFirstSibling();
            PlayerBehaviour.PlayerBehaviourInstance.Initialize();
        }
        else
        {
            CharacterController3D.Instance.anim = MafuraMadotsuki.GetComponent<Animator>();
            MafuraMadotsuki.transform.SetAsFirstSibling();
        }

        HamsaControl.playerAnimator = MafuraMadotsuki.GetComponent<Animator>();
        HamsaControl.hamsterSphere = MafuraHamsaShowHide;
        FluteController.anim = MafuraMadotsuki.GetComponent<Animator>();
        MafuraMadotsuki.transform.rotation = NormalMadotsuki.transform.rotation;
        if (SnowMan != null)
        {
            SnowMan.transform.rotation = NormalMadotsuki.transform.rotation;
        }
        if (SetCameraTarget)
        {
            Camera.main.GetComponent<CameraBehaviour>().MyTarget = MafuraCameraTarget;
        }
        EventOnWearMafura.Invoke();
    }

    /// <summary>
    /// Reapplies bindings and visibility from the static mafuraIsOn without a cutscene. Only the
    /// deferred path (before Awake ends) raises EventOnWearMafura; the immediate paths raise no
    /// wear or remove event.
    /// </summary>
    public void ForceReinitialize()
    {
        if (mafuraIsOn)
        {
            if (!awoken)
            {
                IEnumerator swapCoroutine = SwapAfterFrame();
                StartCoroutine(swapCoroutine);
            }
            else
            {
                if (PlayerBehaviour.PlayerBehaviourInstance != null)
                {
                    PlayerBehaviour.PlayerBehaviourInstance.Container = MafuraMadotsuki.transform.Find("EffectContainer");
                    MafuraMadotsuki.transform.SetAsFirstSibling();
                    PlayerBehaviour.PlayerBehaviourInstance.Initialize();
                }
                else
                {
                    CharacterController3D.Instance.anim = MafuraMadotsuki.GetComponent<Animator>();
                    MafuraMadotsuki.transform.SetAsFirstSibling();
                }

                HamsaControl.playerAnimator = MafuraMadotsuki.GetComponent<Animator>();
                HamsaControl.hamsterSphere = MafuraHamsaShowHide;
                FluteController.anim = MafuraMadotsuki.GetComponent<Animator>();
                MafuraMadotsuki.transform.rotation = NormalMadotsuki.transform.rotation;
                if (SnowMan != null)
                {
                    SnowMan.transform.rotation = NormalMadotsuki.transform.rotation;
                }
                if (SetCameraTarget)
                {
                    Camera.main.GetComponent<CameraBehaviour>().MyTarget = MafuraCameraTarget;
                }
            }
        }
        else
        {
            if (PlayerBehaviour.PlayerBehaviourInstance != null)
            {
                PlayerBehaviour.PlayerBehaviourInstance.Container = NormalMadotsuki.transform.Find("EffectContainer");
                NormalMadotsuki.transform.SetAsFirstSibling();
                PlayerBehaviour.PlayerBehaviourInstance.Initialize();
            }
            else
            {
                CharacterController3D.Instance.anim = NormalMadotsuki.GetComponent<Animator>();
                MafuraMadotsuki.transform.SetAsFirstSibling();
            }

            HamsaControl.playerAnimator = NormalMadotsuki.GetComponent<Animator>();
            HamsaControl.hamsterSphere = MadotsukiHamsaShowHide;
            FluteController.anim = NormalMadotsuki.GetComponent<Animator>();
            NormalMadotsuki.transform.rotation = MafuraMadotsuki.transform.rotation;
            if (SetCameraTarget)
            {
                Camera.main.GetComponent<CameraBehaviour>().MyTarget = NormalCameraTarget;
            }
        }

        // The normal model's visibility follows the static flag directly; the scarf model and
        // snowman depend on the branch below.
        NormalMadotsuki.SetActive(!mafuraIsOn);
        // Before Awake completes this branch is never taken, so a restored scarf state shows the
        // scarf model rather than the snowman. In the snowman branch the scarf model is always
        // hidden and input is locked while the scarf is on.
        if (awoken && TurnIntoSnowman)
        {
            TurnedIntoSnowman = mafuraIsOn;
            SnowMan.SetActive(mafuraIsOn);
            MafuraMadotsuki.SetActive(false);
            InputManager.AllowReenablingMovements = !mafuraIsOn;
            InputManager.DisableMovements = mafuraIsOn;
            FluteController.enabled = !mafuraIsOn;
            InputManager.Instance.PinchDisabled = mafuraIsOn;
        }
        else
        {
            // Without the snowman, input and the flute are only reset when a SnowMan object is
            // assigned.
            MafuraMadotsuki.SetActive(mafuraIsOn);
            TurnedIntoSnowman = false;
            if (SnowMan != null)
            {
                SnowMan.SetActive(false);
                InputManager.AllowReenablingMovements = true;
                InputManager.DisableMovements = false;
                FluteController.enabled = true;
            }
        }
    }

    /// <summary>
    /// Chooses the direction from NormalMadotsuki.activeSelf, not from mafuraIsOn: if the normal
    /// model is visible, bind the scarf model, otherwise bind the normal one. Example: toggling on
    /// sets mafuraIsOn true while the normal model is still active, so the scarf bindings apply and
    /// the normal model is then hidden.
    /// </summary>
    public void SwapModels ()
    {
        if (!whiteOutWithoutSwap)
        {
            if (NormalMadotsuki.activeSelf)
            {
                // Reached from Awake; SwapAfterFrame does the rebinding a frame later and raises
                // the wear event itself.
                if (!awoken)
                {
                    IEnumerator swapCoroutine = SwapAfterFrame();
                    StartCoroutine(swapCoroutine);
                }
                else
                {
                    if (PlayerBehaviour.PlayerBehaviourInstance != null)
                    {
                        PlayerBehaviour.PlayerBehaviourInstance.Container = MafuraMadotsuki.transform.Find("EffectContainer");
                        MafuraMadotsuki.transform.SetAsFirstSibling();
                        PlayerBehaviour.PlayerBehaviourInstance.Initialize();
                    }
                    else
                    {
                        CharacterController3D.Instance.anim = MafuraMadotsuki.GetComponent<Animator>();
                        MafuraMadotsuki.transform.SetAsFirstSibling();
                    }

                    HamsaControl.playerAnimator = MafuraMadotsuki.GetComponent<Animator>();
                    HamsaControl.hamsterSphere = MafuraHamsaShowHide;
                    FluteController.anim = MafuraMadotsuki.GetComponent<Animator>();
                    MafuraMadotsuki.transform.rotation = NormalMadotsuki.transform.rotation;
                    if (SnowMan != null)
                    {
                        SnowMan.transform.rotation = NormalMadotsuki.transform.rotation;
                    }
                    if (SetCameraTarget)
                    {
                        Camera.main.GetComponent<CameraBehaviour>().MyTarget = MafuraCameraTarget;
                    }

                    EventOnWearMafura.Invoke();
                }

            }
            else
            {
                if (PlayerBehaviour.PlayerBehaviourInstance != null)
                {
                    PlayerBehaviour.PlayerBehaviourInstance.Container = NormalMadotsuki.transform.Find("EffectContainer");
                    NormalMadotsuki.transform.SetAsFirstSibling();
                    PlayerBehaviour.PlayerBehaviourInstance.Initialize();
                }
                else
                {
                    CharacterController3D.Instance.anim = NormalMadotsuki.GetComponent<Animator>();
                    MafuraMadotsuki.transform.SetAsFirstSibling();
                }

                HamsaControl.playerAnimator = NormalMadotsuki.GetComponent<Animator>();
                HamsaControl.hamsterSphere = MadotsukiHamsaShowHide;
                FluteController.anim = NormalMadotsuki.GetComponent<Animator>();
                NormalMadotsuki.transform.rotation = MafuraMadotsuki.transform.rotation;
                if (SetCameraTarget)
                {
                    Camera.main.GetComponent<CameraBehaviour>().MyTarget = NormalCameraTarget;
                }

                EventOnRemoveMafura.Invoke();
            }
            // Visibility is set from mafuraIsOn after whichever rebinding branch ran.
            NormalMadotsuki.SetActive(!mafuraIsOn);
            if (awoken && TurnIntoSnowman)
            {
                TurnedIntoSnowman = mafuraIsOn;
                SnowMan.SetActive(mafuraIsOn);
                MafuraMadotsuki.SetActive(false);
                InputManager.AllowReenablingMovements = !mafuraIsOn;
                InputManager.DisableMovements = mafuraIsOn;
                FluteController.enabled = !mafuraIsOn;
                InputManager.Instance.PinchDisabled = mafuraIsOn;
            }
            else
            {
                MafuraMadotsuki.SetActive(mafuraIsOn);
                TurnedIntoSnowman = false;
                if (SnowMan != null)
                {
                    SnowMan.SetActive(false);
                    InputManager.AllowReenablingMovements = true;
                    InputManager.DisableMovements = false;
                    FluteController.enabled = true;
                }
            }
        }
        else
        {
            // A whiteout started by WhiteoutWithoutSwap is in progress, so the models stay as they
            // are.
            EventOnWhiteoutWithoutSwap.Invoke();
        }
    }

    /// <summary>
    /// Starts the swap cutscene. The fade sprites start as fully transparent black, are parented to
    /// the main camera, placed 3 units in front of it and turned to face it. The director is
    /// enabled, rewound to 0 and played, and cleanup is scheduled from ReadTimelineDuration.
    /// </summary>
    void Whiteout ()
    {
        if (FadeCircle == null || FadeFull == null)
        {
            Debug.LogError("Fade objects for Mafurako Whiteout not found.");
        }

        whitetoutInProgress = true;

        FadeCircle.GetComponent<SpriteRenderer>().color = new Color(0.0f, 0.0f, 0.0f, 0.0f);
        FadeFull.GetComponent<SpriteRenderer>().color = new Color(0.0f, 0.0f, 0.0f, 0.0f);

        FadeCircle.parent = Camera.main.transform;
        FadeFull.parent = Camera.main.transform;

        FadeCircle.transform.position = Camera.main.transform.position + Camera.main.transform.forward * 3f;
        FadeFull.transform.position = Camera.main.transform.position + Camera.main.transform.forward * 3f;

        FadeCircle.LookAt(Camera.main.transform);
        FadeFull.LookAt(Camera.main.transform);

        WhiteOutCutSceneDirector.enabled = true;
        WhiteoutCutSceneParent.gameObject.SetActive(true);
        WhiteOutCutSceneDirector.time = 0f;


        // Output track 2 is muted for this cutscene; WhiteoutWithoutSwap mutes track 3 instead,
        // and DisableFadesAfterDelay unmutes both.
        TrackAsset track = WhiteOutCutSceneTimeline.GetOutputTrack(2);
        track.muted = true;

        WhiteOutCutSceneDirector.Play();
        Debug.Log("Started Mafura whiteout mini cutscene.");
        StartCoroutine(DisableFadesAfterDelay(ReadTimelineDuration - 0.1f));

        if (EventOnStartTimeline != null)
        {
            EventOnStartTimeline.Invoke();
        }
    }

    /// <summary>
    /// Same sequence as Whiteout, but with transparent white fades and track 3 muted. It leaves
    /// mafuraIsOn unchanged and sets whiteOutWithoutSwap so that a SwapModels call during it only
    /// raises EventOnWhiteoutWithoutSwap.
    /// </summary>
    public void WhiteoutWithoutSwap()
    {
        if (FadeCircle == null || FadeFull == null)
        {
            Debug.LogError("Fade objects for Mafurako Whiteout not found.");
        }

        whiteOutWithoutSwap = true;
        whitetoutInProgress = true;

        FadeCircle.GetComponent<SpriteRenderer>().color = new Color(1.0f, 1.0f, 1.0f, 0.0f);
        FadeFull.GetComponent<SpriteRenderer>().color = new Color(1.0f, 1.0f, 1.0f, 0.0f);

        FadeCircle.parent = Camera.main.transform;
        FadeFull.parent = Camera.main.transform;

        FadeCircle.transform.position = Camera.main.transform.position + Camera.main.transform.forward * 3f;
        FadeFull.transform.position = Camera.main.transform.position + Camera.main.transform.forward * 3f;

        FadeCircle.LookAt(Camera.main.transform);
        FadeFull.LookAt(Camera.main.transform);

        WhiteOutCutSceneDirector.enabled = true;
        WhiteoutCutSceneParent.gameObject.SetActive(true);
        WhiteOutCutSceneDirector.time = 0f;


        TrackAsset track = WhiteOutCutSceneTimeline.GetOutputTrack(3);
        track.muted = true;

        WhiteOutCutSceneDirector.Play();
        Debug.Log("Started Mafura whiteout mini cutscene.");
        StartCoroutine(DisableFadesAfterDelay(ReadTimelineDuration - 0.1f));

        if (EventOnStartTimeline != null)
        {
            EventOnStartTimeline.Invoke();
        }
    }

    /// <summary>
    /// False until the end of Awake; makes swaps go through SwapAfterFrame and keeps the snowman
    /// branch from running.
    /// </summary>
    private bool awoken = false;
    /// <summary>
    /// Finds the cutscene hierarchy and timeline, reads its duration, and caches the
    /// HamsterController and FluteControl from this GameObject plus the hamster and camera-target
    /// children of both models. It must run before any whiteout or swap, since those use these
    /// references.
    /// </summary>
    void Awake ()
    {
        TurnedIntoSnowman = false;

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
        WhiteOutCutSceneTimeline = (TimelineAsset)WhiteOutCutSceneDirector.playableAsset;
        if(WhiteOutCutSceneTimeline == null)
        {
            Debug.LogError("WhiteOutCutSceneTimeline is null! ");
        }

        Debug.Log("WhiteOutCutSceneTimeline duration is " + WhiteOutCutSceneTimeline.duration);
        ReadTimelineDuration = (float)WhiteOutCutSceneTimeline.duration;

        HamsaControl = GetComponent<HamsterController>();
        FluteController = GetComponent<FluteControl>();

        // Looks for EffectContainer/Hamster first and falls back to a direct Hamster child of the
        // normal model.
        Transform temp = NormalMadotsuki.transform.Find("EffectContainer").Find("Hamster");
        if (temp == null) temp = NormalMadotsuki.transform.Find("Hamster");

        MadotsukiHamsaShowHide = temp.GetComponent<ShowAndHide>();
        MafuraHamsaShowHide = MafuraMadotsuki.transform.Find("EffectContainer").Find("Hamster").GetComponent<ShowAndHide>();

        NormalCameraTarget = NormalMadotsuki.transform.Find("PlayerCameraTarget");
        MafuraCameraTarget = MafuraMadotsuki.transform.Find("PlayerCameraTarget");

        // A scarf state carried in the static flag, with the scarf model still hidden, is restored
        // at once. SwapModels sees awoken false and defers the rebinding; previousMafuraIsOn is
        // synced so the next toggle removes the scarf.
        if (!MafuraMadotsuki.activeSelf && mafuraIsOn)
        {
            previousMafuraIsOn = mafuraIsOn;
            SwapModels();
            EventOnStartWithMafura.Invoke();
        }

        awoken = true;
    }

    /// <summary>
    /// Raises EventOnStartWithMafura whenever the static flag is on at Start, whether or not Awake
    /// already raised it.
    /// </summary>
    void Start()
    {
        if (mafuraIsOn)
        {
            EventOnStartWithMafura.Invoke();
        }
    }

    /// <summary>
    /// Skips input while effects are deactivated, the game is paused (timeScale 0) or neither
    /// player controller exists. A toggle needs the Mafura input, no running whiteout, the Mafura
    /// effect in the game manager and no other effect in use.
    /// </summary>
    void Update()
    {
        if (InputManager.DeactivateEffects || Time.timeScale == 0 || (PlayerBehaviour.PlayerBehaviourInstance == null && CharacterController3D.Instance == null))
        {
            return;
        }

        if (InputManager.Mafura && !whitetoutInProgress && GameManagerScript.Instant.IsEffectPresent("Mafura"))
        {
            if (PlayerBehaviour.PlayerBehaviourInstance != null
                && !PlayerBehaviour.PlayerBehaviourInstance.IsUsingAnyEffect(string.Empty)
                || CharacterController3D.Instance != null && !CharacterController3D.Instance.IsUsingAnyEffect(null))
            {
                // The 2D controller must be standing on ground (collisions.below); the 3D
                // controller has no such check.
                if (PlayerBehaviour.PlayerBehaviourInstance != null && PlayerBehaviour.PlayerBehaviourInstance.MyController.collisions.below
                    || CharacterController3D.Instance != null)
                {
                    MafuraIsOn = !MafuraIsOn;
                }
            }
        }
    }

    /// <summary>
    /// Runs after the scheduled delay: returns the fades to the cutscene parent, stops the
    /// director, unmutes tracks 2 and 3 for the next run, disables the cutscene object and clears
    /// both whiteout flags before raising the finish event.
    /// </summary>
    IEnumerator DisableFadesAfterDelay(float delay)
    {
        yield return new WaitForSeconds(delay);
        FadeCircle.parent = WhiteoutCutSceneParent;
        FadeFull.parent = WhiteoutCutSceneParent;
        WhiteOutCutSceneDirector.Stop();

        TrackAsset track = WhiteOutCutSceneTimeline.GetOutputTrack(2);
        track.muted = false;
        track = WhiteOutCutSceneTimeline.GetOutputTrack(3);
        track.muted = false;

        WhiteOutCutSceneDirector.enabled = false;
        WhiteoutCutSceneParent.gameObject.SetActive(false);
        whitetoutInProgress = false;
        whiteOutWithoutSwap = false;

        if(EventOnFinishTimeline != null)
        {
            EventOnFinishTimeline.Invoke();
        }
    }

    /// <summary>
    /// Output track index used by both timeline binders; it stays at the last value passed to
    /// SetTimelineBindingNumber, starting at 3.
    /// </summary>
    int timelineBindingToSet = 3;
    public void SetTimelineBindingNumber (int num)
    {
        timelineBindingToSet = num;
    }

    /// <summary>
    /// Binds the selected output track of another director's timeline to whichever model the static
    /// flag marks as current. Example: index 3 with the scarf on binds track 3 to MafuraMadotsuki.
    /// </summary>
    public void SetTimelineReference(PlayableDirector playableDirector)
    {
        TimelineAsset timelineBeingEdited = (TimelineAsset)playableDirector.playableAsset;

        TrackAsset track = timelineBeingEdited.GetOutputTrack(timelineBindingToSet);
        playableDirector.SetGenericBinding(track, (mafuraIsOn) ? MafuraMadotsuki : NormalMadotsuki);
    }

    /// <summary>
    /// Like SetTimelineReference, but binds the current model's EffectContainer transform instead
    /// of the model.
    /// </summary>
    public void SetEffectContainerTimelineReference(PlayableDirector playableDirector)
    {
        TimelineAsset timelineBeingEdited = (TimelineAsset)playableDirector.playableAsset;

        TrackAsset track = timelineBeingEdited.GetOutputTrack(timelineBindingToSet);
        playableDirector.SetGenericBinding(track, (mafuraIsOn) ? MafuraMadotsuki.transform.Find("EffectContainer") : NormalMadotsuki.transform.Find("EffectContainer"));

    }

    /// <summary>
    /// Shows or hides only the model MafuraIsOn marks as current; the snowman is not touched.
    /// </summary>
    public void SetCurrentMadotsukiActive (bool active)
    {
        if (MafuraIsOn)
        {
            MafuraMadotsuki.SetActive(active);
        }
        else
        {
            NormalMadotsuki.SetActive(active);
        }
    }

    /// <summary>
    /// Sets the step sound on both models, so the sound stays the same after a swap.
    /// </summary>
    public void SetCurrentMadotsukiStepSound (string sound)
    {
        MafuraMadotsuki.GetComponent<StepsSounds>().SetStepSound(sound);
        NormalMadotsuki.GetComponent<StepsSounds>().SetStepSound(sound);
    }
}
