/*
 * Runs a configurable trigger volume. When a collider whose name matches TriggerWithName enters,
 * SortTrigger walks every entry in triggerObjects and dispatches on its type: it toggles objects
 * or scripts, plays sounds and animations, moves the player, loads scenes, changes camera values
 * or fires events. If a Button prefab is set, entering only spawns a prompt clone, and Update runs
 * the actions once Interact is pressed, optionally re-showing the prompt after InterctTime.
 * OnTriggerStay and OnTriggerExit keep a list of names currently inside, which gates Update.
 * Camera entries only arm shared state; Update then drives camera Z offset, Y offset and yaw from
 * the target's X travel, and exit of a Player-tagged collider restores the start values.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Cinemachine;
using DG.Tweening;
using UnityEngine.Events;
using System.Collections;
using System.Collections.Generic;

public class ActiveTrigger : MonoBehaviour
{
    /// <summary>
    /// Actions run in array order by SortTrigger each time the trigger fires.
    /// </summary>
    public Trigger[] triggerObjects;

    /// <summary>
    /// Prompt prefab; when set, entering shows it and the actions wait for Interact instead of
    /// running at once. It must contain children named ShowBtmKeyboard and ShowBtmPS4.
    /// </summary>
    public GameObject Button;

    /// <summary>
    /// Added to the prompt's spawn position, whereas RotationOffSet is used as the prompt's
    /// absolute Euler rotation rather than added to anything.
    /// </summary>
    public Vector3 PositionOffSet;
    public Vector3 RotationOffSet;

    public bool AutoReactiveOnEnable;  /// if true, when trigger OnEnable occur collider will be reactive after 2.0f seconds

    /// <summary>
    /// When true, after an interaction the prompt reappears once InterctTime seconds pass while the
    /// object stays inside; when false it only reappears on a fresh enter.
    /// </summary>
    public bool Reintractable;
    /// <summary>
    /// Compared with collider names, not tags; an empty value becomes "Player" in Start.
    /// </summary>
    public string TriggerWithName;

    public float InterctTime = 1.0f;

    /// <summary>
    /// Length of OptionalWait, built once in Start and awaited twice inside MoveThePlayer.
    /// </summary>
    public float OptionalWaitTimePositioning;

    /// <summary>
    /// When true and the player is dead, enter, Update and exit only remove the prompt and stop
    /// there.
    /// </summary>
    public bool StopWorkWhenDie;

    private GameObject clone;

    /// <summary>
    /// True while a prompt clone exists; DestroyClone, an Interact press and a matching exit clear
    /// it.
    /// </summary>
    private bool ShowingBtm;

    private WaitUntil interacion;
    private WaitForSeconds OptionalWait;
    /// <summary>
    /// Time.time of the last interaction, compared with InterctTime before re-showing the prompt.
    /// </summary>
    private float timer;

    /// <summary>
    /// Set by the camera entries in SortTrigger; while true, Update applies the matching camera
    /// method every frame, and a Player-tagged exit clears them.
    /// </summary>
    private bool m_CameraZControl = false;
    private bool m_CameraYControl = false;
    private float m_StartCameraZ = 0.0f, m_MaxCameraDis = 0.0f;
    private float m_LastRelativeTargetX = 0.0f;
    private float m_YRotaionCalc;
    private float m_YOffSetCalc;
    private float m_CameraSpeedAndDir = 0;
    /// <summary>
    /// Shared by all three camera modes, so the last camera entry processed in SortTrigger decides
    /// which camera all of them drive and restore.
    /// </summary>
    private CameraBehaviour MyCam = null;
    private float m_StartCameraY = 0.0f, m_MaxYCameraDis = 0.0f;
    private float m_CameraYSpeedAndDir = 0;
    /// <summary>
    /// Transform of the matching collider from the last OnTriggerEnter; camera entries read it, so
    /// it must be set before SortTrigger runs them.
    /// </summary>
    private Transform m_Target = null;
    /// <summary>
    /// Target position when a camera entry fired; camera moves use only the X distance between it
    /// and the target's current X.
    /// </summary>
    private Vector3 m_TargetStartingPosition = Vector3.zero; 

    private float m_ZOffSetCalc;
    private float m_ZToComeBack;
    /// <summary>
    /// Scaled X travel recorded on the last frame the Z offset was held at the maximum; the return
    /// phase starts from it.
    /// </summary>
    private float m_ZLastSum;
    private float m_ZToComeBackCalc;

    /// <summary>
    /// Y counterparts of the Z come-back fields, used the same way by CameraYMove.
    /// </summary>
    private float m_YToComeBack;
    private float m_YLastSum;
    private float m_YToComeBackCalc;

    private bool m_CameraYRotationControl = false;
    private float m_StartCameraYRotation = 0.0f;
    private float m_CameraYRotaionSpeedAndDir = 0.0f;
    private float m_MaxYRotation = 0.0f;
    private Vector3 CameraRotation = Vector3.zero;
    /// <summary>
    /// When true, leaving keeps the camera's rotated yaw instead of restoring the start yaw.
    /// </summary>
    private bool m_KeepYRotation;

    /// <summary>
    /// Skips the one-second camera snap near the end of MoveThePlayer.
    /// </summary>
    public bool DoNotMoveTheCamera = false;
    /// <summary>
    /// Set by OnTriggerStay and cleared only when the name list empties on exit; Update does
    /// nothing while it is false.
    /// </summary>
    public bool IsOnTrigger;
    /// <summary>
    /// Distinct names of colliders currently inside, added on stay and removed on exit.
    /// </summary>
    public List<string> ObjectsThatTriggered;

    private void Start()
    {
        ObjectsThatTriggered = new List<string>();
        // Only an exact empty string falls back to "Player".
        if (TriggerWithName == string.Empty)
        {
            TriggerWithName = "Player";
        }
        // Built once and reused by WaitToPlayAnimation, which resumes on the first frame
        // InputManager.Interact is true.
        interacion = new WaitUntil(() => InputManager.Interact);
        OptionalWait = new WaitForSeconds(OptionalWaitTimePositioning);
    }

    private void OnTriggerEnter(Collider other)
    {
        // With StopWorkWhenDie and a dead player, any entering collider only removes a shown
        // prompt.
        if (StopWorkWhenDie && PlayerBehaviour.PlayerBehaviourInstance.MyHealth.Dead)
        {
            DestroyClone();
            return;
        }
        // Requires the exact name and this component being enabled; Unity still sends trigger
        // messages to a disabled script, so disabling it is what pauses the actions.
        if (other.name == TriggerWithName && this.enabled == true)
        {
            m_Target = other.transform;
            // With a prompt prefab and no prompt showing, entering only spawns the prompt and the
            // actions wait for Interact in Update; with no prefab, or a prompt already up, the
            // actions run immediately.
            if (Button != null && !ShowingBtm)
            {
                ShowBtmInterct(); return;
            }
            SortTrigger();
        }
    }

    private void OnEnable()
    {
        // Starts each enable with an empty name list.
        ObjectsThatTriggered.Clear();

        if (AutoReactiveOnEnable)
        {
            // The collider is turned off, and ReactiveCollider, called by name, turns it back on 2
            // seconds later, so no trigger messages arrive in that window.
            GetComponent<Collider>().enabled = false;

            Invoke("ReactiveCollider", 2.0f);
        }
    }

    private void OnDisable()
    {
        DestroyClone();
    }

    /// <summary>
    /// Clears the prompt flag even when no clone exists; called from OnDisable and the death
    /// checks.
    /// </summary>
    public void DestroyClone() 
    {
        ShowingBtm = false;
        if (clone != null)
        {
            Destroy(clone);
        }
    }

    /// <summary>
    /// Runs every entry in order, dispatching on its _Type. Most cases act at once, while coroutine
    /// cases start and return, so later entries run before those coroutines finish.
    /// </summary>
    public void SortTrigger()
    {
        foreach (Trigger obj_type in triggerObjects)
        {
            switch (obj_type._Type)
            {
                case Trigger.DataType.GameObjectActiavtion:

                    obj_type.Selected.SetActive(obj_type.Active); break;

                case Trigger.DataType.ScriptActiavtion:

                    // Matching uses GetType().ToString(), the full type name including any
                    // namespace, so ScriptName must equal that exactly; every matching component
                    // on the object is set.
                    MonoBehaviour[] componentsArray = obj_type.Selected.GetComponents<MonoBehaviour>();

                    foreach (MonoBehaviour behaviour in componentsArray)
                    {
                        if (behaviour.GetType().ToString() == obj_type.ScriptName)
                        {
                            behaviour.enabled = obj_type.Active;
                        }
                    }
                    break;
                case Trigger.DataType.ScriptMethodCall:

                    // MonoBehaviour.Invoke with a zero delay calls the named method on that script
                    // by name.
                    obj_type.Script.Invoke(obj_type.ScriptMethod, 0.0f); break;

                case Trigger.DataType.SoundCross:

                    // Cross-fades only when the source sound is audible and a target name is
                    // given; the fade is AudioManager's coroutine, run on this component.
                    if (AudioManager.AudioManagerInstant.GetVolume(obj_type.SoundNameFadeFrom) != 0.0f && obj_type.SoundNameFadeTo != string.Empty)
                    {
                        StartCoroutine(AudioManager.AudioManagerInstant.CrossFade(obj_type.SoundNameFadeFrom, obj_type.SoundNameFadeTo, obj_type.FadeTime, obj_type.FinalVolume));
                    }
                    break;

                case Trigger.DataType.PlaySound:

                    if (obj_type.SoundNameFadeTo != null && obj_type.SoundNameFadeTo != string.Empty)
                    {
                        AudioManager.AudioManagerInstant.Play(obj_type.SoundNameFadeTo);
                    }
                    break;

                case Trigger.DataType.PalyAnimation:

                    // PlayOnTrigger plays after AnimationStartDelay on the player's animator if
                    // TargetIsPlayer, else on TargetAnimator; otherwise the state waits for the
                    // Interact input and always uses TargetAnimator.
                    if (obj_type.PlayOnTrigger)
                    {
                        StartCoroutine(PlayAnimation(obj_type.TargetIsPlayer ? PlayerBehaviour.PlayerBehaviourInstance.Anim : obj_type.TargetAnimator, obj_type.AnimationName, obj_type.AnimationStartDelay));
                    }
                    else
                    {
                        StartCoroutine(WaitToPlayAnimation(obj_type.TargetAnimator, obj_type.AnimationName));
                    }
                    break;

                case Trigger.DataType.CutScene:

                    obj_type.TimelineCutScene.Play(); break;

                case Trigger.DataType.Position:

                    // A PositionToSet transform overrides OffSet by writing into the entry itself,
                    // so the copied world position also stays for later firings.
                    if (obj_type.PositionToSet != null)
                    {
                        obj_type.OffSet = obj_type.PositionToSet.position;
                    }
                    
                    // SetEqualTo places the object at OffSet, and an object named exactly "Player"
                    // goes through the MoveThePlayer sequence instead of an instant move; without
                    // SetEqualTo, OffSet is added to the current position.
                    if (obj_type.SetEqualTo)
                    {
                        if (obj_type.Selected.name == "Player")
                        {
                            StartCoroutine(MoveThePlayer(obj_type.Selected, obj_type.OffSet, obj_type.ChangeRotation, obj_type.RotationSet, obj_type.TargetAnimator, obj_type.AnimationName, obj_type.WaitTimeLenght, obj_type.WaitTimeBeforeStart, obj_type.FadeSpeed, obj_type.SoundNameFadeTo, obj_type.NewCameraOffSet.z, obj_type.NewCameraOffSet.y, obj_type.MyUnityEvents));
                        }
                        else
                        {
                            obj_type.Selected.transform.position = obj_type.OffSet;
                        }
                    }
                    else
                    {
                        obj_type.Selected.transform.position += obj_type.OffSet;
                    }
                    break;
                case Trigger.DataType.LoadScene:

                    GameManagerScript.Instant.LoadNewScene(obj_type.NewSceneName, obj_type.LoadDelay, obj_type.FadeToBlackSpeed); break;

                case Trigger.DataType.ForceDirectionMove:

                    // Forced movement runs as a coroutine; MovePlayer overrides input for its
                    // duration.
                    StartCoroutine(MovePlayer(obj_type.UseForwardAndBack, obj_type.DirectionSpeed, obj_type.MoveTimeLenght, obj_type.InvertLastDirection, obj_type.ReenableInputAfterFinishing));
                    break;

                case Trigger.DataType.ChangeCameraOffSet:

                    // Both NewCameraOffSet.z and .y are applied after CameraDelay; with no
                    // optionalCamera the main camera's CameraBehaviour is used.
                    StartCoroutine(CameraChangeOffSetCR(obj_type.CameraDelay, obj_type.NewCameraOffSet.z, obj_type.NewCameraOffSet.y, obj_type.optionalCamera));
                    break;
                case Trigger.DataType.StopSound:

                    AudioManager.AudioManagerInstant.Stop(obj_type.SoundNameFadeTo);
                    break;

                case Trigger.DataType.SetNewParent:

                    // worldPositionStays is true, so the object keeps its world pose under the new
                    // parent.
                    obj_type.Selected.transform.SetParent(obj_type.ParentTransform, true);
                    break;

                case Trigger.DataType.SetLayer:

                    obj_type.Selected.layer = obj_type.NewLayer;
                    break;
                case Trigger.DataType.ScriptByPass:

                    obj_type.SpeScript.enabled = obj_type.Active;
                    break;

                case Trigger.DataType.CameraZoomOut:

                    // Only arms the zoom; CameraZMove does the work each frame in Update, and
                    // OnTriggerExit restores m_StartCameraZ.
                    m_CameraZControl = true;
                    MyCam = obj_type.MyCamera;
                    m_StartCameraZ = MyCam.z_offset; m_MaxCameraDis = obj_type.ToMaxDistance;
                    m_CameraSpeedAndDir = obj_type.CameraSpeed;
                    m_TargetStartingPosition = m_Target.position;
                    // Absolute offset past which the camera starts coming back: ToMaxDistance -10
                    // with ZToComeBack 0 gives 11, compared by absolute value in CameraZMove.
                    m_ZToComeBack = Mathf.Abs(m_MaxCameraDis) + 1.0f + obj_type.ZToComeBack; // default should be 1.0f
                    break;
                case Trigger.DataType.CameraMoveUpDown:

                    m_CameraYControl = true;
                    MyCam = obj_type.MyCamera;
                    m_StartCameraY = MyCam.y_offset; m_MaxYCameraDis = obj_type.ToY;
                    m_CameraYSpeedAndDir = obj_type.CameraSpeed;
                    m_TargetStartingPosition = m_Target.position;
                    // Unlike the Z case no absolute value is taken: ToY 5 with YToComeBack 0 gives
                    // 6.
                    m_YToComeBack = m_MaxYCameraDis + 1.0f + obj_type.YToComeBack;
                    break;

                case Trigger.DataType.CameraYRotation:

                    // Yaw starts from the camera's current world yaw; exit restores it unless
                    // KeepYRotation is set.
                    m_KeepYRotation = obj_type.KeepYRotation;
                    m_CameraYRotationControl = true;
                    MyCam = obj_type.MyCamera;
                    m_StartCameraYRotation = MyCam.transform.rotation.eulerAngles.y;
                    m_MaxYRotation = obj_type.ToYRotation;
                    m_CameraYRotaionSpeedAndDir = obj_type.CameraSpeed;
                    m_TargetStartingPosition = m_Target.position;
                    break;
                case Trigger.DataType.ComponentActivation:

                    obj_type.MyComponent.enabled = obj_type.Active;
                    break;

                case Trigger.DataType.SetAnimatorParameters:

                    // Sets one parameter on the player's animator when TargetIsPlayer, else on
                    // TargetAnimator, using the setter for the chosen parameter type.
                    switch (obj_type.Animator_ParameterType)
                    {
                        case Trigger.AnimatorTypes.Animator_Floating:

                            if (obj_type.TargetIsPlayer)
                            {
                                PlayerBehaviour.PlayerBehaviourInstance.Anim.SetFloat(obj_type.Animator_ParameterName, obj_type.Animator_Float);
                            }
                            else
                            {
                                obj_type.TargetAnimator.SetFloat(obj_type.Animator_ParameterName, obj_type.Animator_Float);
                            }
                            break;
                        case Trigger.AnimatorTypes.Animator_Boolean:

                            if (obj_type.TargetIsPlayer)
                            {
                                PlayerBehaviour.PlayerBehaviourInstance.Anim.SetBool(obj_type.Animator_ParameterName, obj_type.Animator_Bool);
                            }
                            else
                            {
                                obj_type.TargetAnimator.SetBool(obj_type.Animator_ParameterName, obj_type.Animator_Bool);
                            }
                            break;

                        case Trigger.AnimatorTypes.Animator_Integer:
                            if (obj_type.TargetIsPlayer)
                            {
                                PlayerBehaviour.PlayerBehaviourInstance.Anim.SetInteger(obj_type.Animator_ParameterName, obj_type.Animator_Int);
                            }
                            else
                            {
                                obj_type.TargetAnimator.SetInteger(obj_type.Animator_ParameterName, obj_type.Animator_Int);
                            }
                            break;

                        case Trigger.AnimatorTypes.Animator_Trigger:
                            if (obj_type.TargetIsPlayer)
                            {
                                PlayerBehaviour.PlayerBehaviourInstance.Anim.SetTrigger(obj_type.Animator_ParameterName);
                            }
                            else
                            {
                                obj_type.TargetAnimator.SetTrigger(obj_type.Animator_ParameterName);
                            }
                            break;
                    }
                    break;
                case Trigger.DataType.GameManagerMethod:

                    // Calls the named GameManagerScript method by name with no delay.
                    GameManagerScript.Instant.Invoke(obj_type.GameManagerMethodName, 0f);
                    break;
                case Trigger.DataType.UnlockEvent:

                    // Unlocks the event picked in the field for the selected level; INVALID_LEVEL
                    // only logs.
                    switch (obj_type.LevelEventType)
                    {
                        case DreamUnlockables.DreamLevel.SCHOOL_LEVEL_UNLOCKS:

                            GameManagerScript.Instant.UnlockEvent<DreamUnlockables.SchoolEvent>(obj_type.SchoolEventType, true);
                            break;
                        case DreamUnlockables.DreamLevel.STREET_LEVEL_UNLOCKS:

                            GameManagerScript.Instant.UnlockEvent<DreamUnlockables.StreetEvent>(obj_type.StreetEventType, true);
                            break;
                        case DreamUnlockables.DreamLevel.MALL_LEVEL_UNLOCKS:

                            GameManagerScript.Instant.UnlockEvent<DreamUnlockables.MallEvent>(obj_type.MallEventType, true);
                            break;
                        case DreamUnlockables.DreamLevel.SHOTENGAI_LEVEL_UNLOCKS:

                            GameManagerScript.Instant.UnlockEvent<DreamUnlockables.ShotengaiEvent>(obj_type.ShotengaiEventType, true);
                            break;
                        case DreamUnlockables.DreamLevel.INVALID_LEVEL:

                            Debug.Log("Invalid level or not selected!");
                            break;
                        case DreamUnlockables.DreamLevel.DOCKS_LEVEL_UNLOCKS:

                            GameManagerScript.Instant.UnlockEvent<DreamUnlockables.DocksEvent>(obj_type.DocksEventType, true);
                            break;
                        case DreamUnlockables.DreamLevel.WILDERNESS_LEVEL_UNLOCKS:

                            GameManagerScript.Instant.UnlockEvent<DreamUnlockables.WildernessEvent>(obj_type.WildernessEventType, true);
                            break;
                        case DreamUnlockables.DreamLevel.SEWERS_LEVEL_UNLOCKS:

                            GameManagerScript.Instant.UnlockEvent<DreamUnlockables.WildernessEvent>(obj_type.SewersEventType, true);
                            break;
                        case DreamUnlockables.DreamLevel.BASEMENT_LEVEL_UNLOCKS:

                            GameManagerScript.Instant.UnlockEvent<DreamUnlockables.BasementEvent>(obj_type.BasementEventType, true);
                            break;
                    }
                    break;

                case Trigger.DataType.UnityEvents:

                    // Invokes each UnityEvent in array order.
                    for (int i = 0; i < obj_type.MyUnityEvents.Length; i++)
                    {
                        obj_type.MyUnityEvents[i].Invoke();
                    }
                    break;

                default:
                    break;
            }
        }
    }

    /// <summary>
    /// Runs for every collider inside, not only TriggerWithName, so the list can hold any
    /// overlapping name; Find returns null when the name is absent, which keeps each name once.
    /// </summary>
    private void OnTriggerStay(Collider other)
    {
        IsOnTrigger = true;

        if(ObjectsThatTriggered.Find(t=>t == other.name) == null)
        {
            ObjectsThatTriggered.Add(other.name);
        }
    }

    private void Update()
    {
        // Nothing runs while the game is paused with a zero time scale.
        if (Time.timeScale == 0) { return;}

        if (IsOnTrigger)
        {
            // The body runs once per listed name, so the camera methods are applied once per name
            // each frame, and only the name equal to TriggerWithName handles the prompt.
            foreach(string TriggerName in ObjectsThatTriggered)
            {
                // A dead player with StopWorkWhenDie ends the whole frame after removing the
                // prompt.
                if (StopWorkWhenDie && PlayerBehaviour.PlayerBehaviourInstance.MyHealth.Dead)
                {
                    DestroyClone();
                    return;
                }
                // While the Flute input is held, camera updates and interaction are skipped for
                // the frame.
                if (InputManager.Flute) { return; }

                CameraZMove();
                CameraYMove();
                CameraYRotationMove();

                if (TriggerName == TriggerWithName)
                {
                    if (ShowingBtm)
                    {
                        // Pressing Interact consumes the prompt, runs the actions and stamps the
                        // time used for re-showing.
                        if (TriggerName == TriggerWithName && InputManager.Interact)
                        {
                            ShowingBtm = false;
                            Destroy(clone);
                            SortTrigger();
                            timer = Time.time;
                        }
                    }
                    else
                    {
                        if (Reintractable)
                        {
                            // With InterctTime 1 and an interaction at t = 5 s, the prompt
                            // reappears on the first frame after t = 6 s while the object is still
                            // inside.
                            if (Time.time - timer > InterctTime)
                            {
                                ShowBtmInterct();
                            }
                        }
                    }
                }
            }
        }
    }

    private void OnTriggerExit(Collider other)
    {
        // Removes one occurrence; IsOnTrigger stays true until no names remain.
        ObjectsThatTriggered.Remove(other.name);

        if(ObjectsThatTriggered.Count == 0)
        {
            IsOnTrigger = false;
        }
        // With a dead player and StopWorkWhenDie, the method returns before camera values are
        // restored or the prompt flag is cleared.
        if (StopWorkWhenDie && PlayerBehaviour.PlayerBehaviourInstance.MyHealth.Dead)
        {
            DestroyClone();
            return;
        }
        // Camera restore keys on the Player tag, while the actions key on the name.
        if (other.tag == "Player")
        {
            if (m_CameraZControl)
            {
                m_CameraZControl = false;
                // Puts back the value read when the entry fired, overwriting whatever the offset
                // became meanwhile.
                MyCam.z_offset = m_StartCameraZ;
            }
            if (m_CameraYControl)
            {
                m_CameraYControl = false;
                MyCam.y_offset = m_StartCameraY;
            }
            if (m_CameraYRotationControl)
            {
                m_CameraYRotationControl = false;
                if (!m_KeepYRotation)
                {
                    CameraRotation.Set(0, m_StartCameraYRotation, 0);
                    MyCam.transform.eulerAngles = CameraRotation; 
                }
            }
        }
        if (other.name == TriggerWithName)
        {
            // The prompt is removed when the leaving object matches TriggerWithName.
            if (ShowingBtm)
            {
                ShowingBtm = false;
                Destroy(clone);
            }
        }
    }
    private void DisableInputs()
    {
        InputManager.DeactiveInputs = true;
        InputManager.ResetInputs();
    }
    private void EnableInputs()
    {
        InputManager.DeactiveInputs = false;
    }
    /// <summary>
    /// Spawns a prompt clone at this object's position plus PositionOffSet, rotated by
    /// RotationOffSet, and turns on the keyboard or PS4 child for the current controller type; Find
    /// must locate that child by exact name.
    /// </summary>
    private void ShowBtmInterct()
    {
        ShowingBtm = true;
        clone = GameObject.Instantiate(Button, transform.position, Quaternion.identity);
        clone.transform.position += PositionOffSet;
        clone.transform.rotation = Quaternion.Euler(RotationOffSet);

        if (InputManager.CurrentControllerType == InputManager.ControllerTypes.KeyBoard)
        {
            clone.transform.Find("ShowBtmKeyboard").gameObject.SetActive(true);
        }
        else
        {
            clone.transform.Find("ShowBtmPS4").gameObject.SetActive(true);
        }
    }
    /// <summary>
    /// Derives the Z offset as start plus X travel times CameraSpeed, in three bands: short of
    /// ToMaxDistance it follows that value; between the maximum and m_ZToComeBack (absolute) it
    /// holds at the maximum and records m_ZLastSum; beyond that it runs back toward the start. With
    /// start -5, speed -1, max -10, come-back 11: travel 3 gives -8; travel 6 gives -11, held at
    /// -10 with lastSum -6; travel 6.5 gives -11.5, so -10 - 6 + 6.5 = -9.5.
    /// </summary>
    private void CameraZMove()
    {
        if (m_CameraZControl)
        {
            m_LastRelativeTargetX = m_Target.position.x;
            m_ZOffSetCalc = m_StartCameraZ + Mathf.Abs(m_LastRelativeTargetX - m_TargetStartingPosition.x) * m_CameraSpeedAndDir;

            // These bands behave as described when CameraSpeed and ToMaxDistance are negative, so
            // the offset grows more negative as the target moves.
            if (m_ZOffSetCalc > m_MaxCameraDis)
            {
                MyCam.z_offset = m_ZOffSetCalc;
            }
            else if (Mathf.Abs(m_ZOffSetCalc) > Mathf.Abs(m_ZToComeBack))
            {
                m_ZToComeBackCalc = m_MaxCameraDis + m_ZLastSum + Mathf.Abs((m_LastRelativeTargetX - m_TargetStartingPosition.x)) * m_CameraSpeedAndDir * -1.0f;

                // The return value is capped at 0, and once its absolute value falls to that of
                // m_StartCameraZ the start offset is used instead.
                if (m_ZToComeBackCalc > 0) { m_ZToComeBackCalc = 0f; }

                if (Mathf.Abs(m_ZToComeBackCalc) > Mathf.Abs(m_StartCameraZ))
                {
                    MyCam.z_offset = m_ZToComeBackCalc;
                }
                else { MyCam.z_offset = m_StartCameraZ; }
                
            }
            else
            {
                m_ZLastSum = Mathf.Abs((m_LastRelativeTargetX - m_TargetStartingPosition.x)) * m_CameraSpeedAndDir;
                MyCam.z_offset = m_MaxCameraDis;
            }
        }
    }

    /// <summary>
    /// Uses the same three bands for the Y offset but with signed comparisons: up to ToY it follows
    /// start plus X travel times speed, up to m_YToComeBack it holds at ToY and records m_YLastSum,
    /// beyond that it descends, floored at the start. With start 2, speed 0.5, ToY 5, come-back 6:
    /// travel 4 gives 4; travel 7 gives 5.5, held at 5 with lastSum 3.5; travel 9 gives 6.5, so 5 +
    /// 3.5 - 4.5 = 4.
    /// </summary>
    private void CameraYMove()
    {
        if (m_CameraYControl)
        {
            m_LastRelativeTargetX = m_Target.position.x;
            m_YOffSetCalc = m_StartCameraY + Mathf.Abs(m_LastRelativeTargetX - m_TargetStartingPosition.x) * m_CameraYSpeedAndDir;
            if (m_YOffSetCalc <= m_MaxYCameraDis)
            {
                MyCam.y_offset = m_YOffSetCalc;
            }
            else if (m_YOffSetCalc >= m_YToComeBack)
            {
                m_YToComeBackCalc = m_MaxYCameraDis + m_YLastSum + Mathf.Abs((m_LastRelativeTargetX - m_TargetStartingPosition.x)) * m_CameraYSpeedAndDir * -1.0f;

                if (m_YToComeBackCalc > m_StartCameraY)
                {
                    MyCam.y_offset = m_YToComeBackCalc;
                }
                else { MyCam.y_offset = m_StartCameraY; }

            }
            else
            {
                m_YLastSum = Mathf.Abs((m_LastRelativeTargetX - m_TargetStartingPosition.x)) * m_CameraYSpeedAndDir;
                MyCam.y_offset = m_MaxYCameraDis;
            }
        }
    }

    /// <summary>
    /// Sets the camera's world yaw to start plus X travel times speed, capped at ToYRotation, with
    /// pitch and roll forced to 0. With start 0, speed 2, cap 30: travel 10 gives 20, travel 20
    /// gives 40 and is capped to 30. Only an upper cap exists, so a negative speed is never
    /// limited.
    /// </summary>
    private void CameraYRotationMove()
    {
        if (m_CameraYRotationControl)
        {
            m_LastRelativeTargetX = m_Target.position.x;
            m_YRotaionCalc = m_StartCameraYRotation + Mathf.Abs(m_LastRelativeTargetX - m_TargetStartingPosition.x) * m_CameraYRotaionSpeedAndDir;
            CameraRotation.Set(0, m_YRotaionCalc, 0);
            if (m_YRotaionCalc <= m_MaxYRotation)
            {
                MyCam.transform.eulerAngles = CameraRotation;
            }
            else
            {
                CameraRotation.Set(0, m_MaxYRotation, 0);
                MyCam.transform.eulerAngles = CameraRotation;
            }
        }
    }

    /// <summary>
    /// Steps the source down and the target up every sec seconds until the source volume reads
    /// exactly 0. sec simplifies to 0.1 for any nonzero time, and each step moves volume by 0.1 /
    /// time_From_To, so 2 seconds gives 0.05 per 0.1 s. The target climbs only while the source is
    /// below finalVolume and is otherwise set straight to finalVolume.
    /// </summary>
    IEnumerator CrossFade(string from, string to, float time_From_To, float finalVolume)
    {
        float sec = time_From_To / (10 * time_From_To);
        WaitForSeconds Wait = new WaitForSeconds(sec);

        while (AudioManager.AudioManagerInstant.GetVolume(from) != 0.0f)
        {
            AudioManager.AudioManagerInstant.ChangeVolume(from, AudioManager.AudioManagerInstant.GetVolume(from) - sec / time_From_To);
            if (AudioManager.AudioManagerInstant.GetVolume(from) < finalVolume)
            {
                AudioManager.AudioManagerInstant.ChangeVolume(to, AudioManager.AudioManagerInstant.GetVolume(to) + sec / time_From_To);
            }
            else
            {
                AudioManager.AudioManagerInstant.ChangeVolume(to, finalVolume);
            }
            yield return Wait;
        }
    }

    /// <summary>
    /// Moves the player with inputs and effects locked throughout: initial wait, optional animation
    /// and sound, FadeIn, camera offsets, the move itself, the events, a one-second camera snap to
    /// its target, FadeOut and finally unlocking. The locks are released only at the end, so they
    /// stay set if the coroutine stops early.
    /// </summary>
    IEnumerator MoveThePlayer(GameObject player, Vector3 pos, bool rotate, Vector3 newrotation, Animator anim, string animName, float secToWait, float secToWaitAtBeginning, float FadeSpeed, string audioName, float z, float y, UnityEvent[] unityEvents)
    {
        WaitForSeconds Wait = new WaitForSeconds(1f);
        WaitForSeconds StartWait = new WaitForSeconds(secToWaitAtBeginning);

        InputManager.DeactiveInputs = true;
        InputManager.DeactivateEffects = true;
        InputManager.ResetInputs();

        yield return StartWait;


        // A zero FadeSpeed becomes 10 and is used for both fades.
        if (FadeSpeed == 0) { FadeSpeed = 10; }

        if (anim != null)
        {
            anim.Play(animName);
            AudioManager.AudioManagerInstant.Play(audioName);
            yield return new WaitForSeconds(secToWait);
        }

        GameManagerScript.Instant.FadeIn(FadeSpeed, 0, false);

        if (anim != null)
        { yield return Wait; }
        else
        {
            yield return Wait;
        }

        // Both offsets are applied only when z is nonzero, so a y value on its own is ignored
        // here.
        if (z != 0)
        {
            Camera.main.GetComponent<CameraBehaviour>().z_offset = z;
            Camera.main.GetComponent<CameraBehaviour>().y_offset = y;
        }


        yield return OptionalWait;

        if (rotate)
        {
            // Rotation goes to the first child, not to the root.
            player.transform.GetChild(0).eulerAngles = newrotation;
        }
        player.transform.position = pos;

        // One frame passes after the move before the events fire.
        yield return null;

        if (unityEvents.Length != 0) // empty array event size == 0
        {
            for (int i = 0; i < unityEvents.Length; i++)
            {
                unityEvents[i].Invoke();
            }
        }

        if (!DoNotMoveTheCamera)
        {


            float m_Timer = Time.time;
            var m_Target = Camera.main.GetComponent<CameraBehaviour>().MyTarget;

            // For one second the main camera is pinned every frame to its CameraBehaviour target's
            // X and Y plus y, keeping its own Z; with a CinemachineBrain the active virtual camera
            // is moved too. This local m_Target shadows the field of the same name.
            while (Time.time - m_Timer < 1.0f)
            {
                pos = m_Target.position;
                pos.z = Camera.main.transform.position.z;
                pos.y += y;
                Camera.main.transform.position = pos;

                var cam = Camera.main.GetComponent<CinemachineBrain>();

                if (cam != null)
                {
                    cam.ActiveVirtualCamera.VirtualCameraGameObject.transform.position = pos;
                }

                yield return null;
            }
        }
        yield return OptionalWait;

        GameManagerScript.Instant.FadeOut(FadeSpeed, 0, true);
        if (anim != null)
        { yield return Wait; }
        else
        {
            yield return Wait;
        }
        // Inputs and effects are unlocked only here, after FadeOut and a one-second wait.
        InputManager.ResetInputs();
        InputManager.DeactiveInputs = false;

        InputManager.DeactivateEffects = false;

    }
    /// <summary>
    /// Resumes on the first frame InputManager.Interact is true, then plays the state on the given
    /// animator.
    /// </summary>
    IEnumerator WaitToPlayAnimation(Animator anim, string animation)
    {
        yield return interacion;
        anim.Play(animation);
    }
    /// <summary>
    /// Drives the player by writing dir into InputManager.LeftX and PlayerInput.forcedInput every
    /// frame for time seconds, with real input locked and relative camera control suspended;
    /// UseForwardAndBack is left at zMove afterwards.
    /// </summary>
    IEnumerator MovePlayer(bool zMove, float dir, float time, bool InvertFinalDir, bool reenableInputs = false)
    {

        bool isUsingRelativeCamera = PlayerBehaviour.PlayerBehaviourInstance.useRelativeCameraControl;

        if (isUsingRelativeCamera)
        {
            PlayerBehaviour.PlayerBehaviourInstance.useRelativeCameraControl = false;
        }

        PlayerInput.Instance.UseForwardAndBack = zMove;
        InputManager.DeactiveInputs = true;

        PlayerInput.Instance.ForceInput = true;
        float deltatime = Time.time;

        while (Time.time - deltatime < time)
        {
            InputManager.LeftX = dir;
            PlayerInput.Instance.forcedInput = dir;
            yield return null;
        }

        // InvertFinalDir adds one frame of -dir before the final write.
        if (InvertFinalDir)
        {
            InputManager.LeftX = -dir;
            PlayerInput.Instance.forcedInput = -dir;
            yield return null;
        }

        // -dir is written in every case and remains in both values after the coroutine ends.
        InputManager.LeftX = -dir;
        PlayerInput.Instance.forcedInput = -dir;

        // reenableInputs unlocks input directly; otherwise only ResetInputs is called.
        if (reenableInputs)
        {
            InputManager.DeactiveInputs = false;
        }
        else
        {
            InputManager.ResetInputs();
        }

        PlayerInput.Instance.ForceInput = false;

        // Relative camera control is restored only if it was on at the start.
        if (isUsingRelativeCamera)
        {
            PlayerBehaviour.PlayerBehaviourInstance.useRelativeCameraControl = true;
        }
    }
    /// <summary>
    /// Waits only when seconds is nonzero, then writes both offsets.
    /// </summary>
    IEnumerator CameraChangeOffSetCR(float seconds, float z, float y, CameraBehaviour optionalCamera)
    {
        if (seconds != 0)
        {
            WaitForSeconds sec = new WaitForSeconds(seconds);
            yield return sec;
        }
        if (optionalCamera != null)
        {
            optionalCamera.z_offset = z;
            optionalCamera.y_offset = y;
        }
        else
            {
           Camera.main.GetComponent<CameraBehaviour>().z_offset = z;
           Camera.main.GetComponent<CameraBehaviour>().y_offset = y;
        }
    }
    /// <summary>
    /// Delays of 0.0001 s or less count as none. After Play, Animator.Update with a tiny step
    /// evaluates the new state at once instead of on the animator's next update.
    /// </summary>
    IEnumerator PlayAnimation(Animator animator, string animation, float delay)
    {
        if (delay > 0.0001f)
        {
            yield return new WaitForSeconds(delay);
        }
        animator.Play(animation);
        animator.Update(0.0001f);
        yield return null;
    }
    /// <summary>
    /// Re-enables the collider that OnEnable turned off; OnEnable calls it by name through Invoke.
    /// </summary>
    public void ReactiveCollider() 
    {
        GetComponent<Collider>().enabled = true;
    }
}
