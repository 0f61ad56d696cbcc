/*
 * Polls Unity's legacy Input axes and buttons each frame and publishes the result as static
 * fields: sticks, camera, D-pad and a set of action flags. Update calls ReadInputs unless inputs
 * are deactivated. ReadInputs picks one mapping by CurrentControllerType, or by the first
 * joystick's name, and writes the fields. It then ORs keyboard and mouse input on top through
 * CheckKeyboardNoReset, so the keyboard works next to a pad. Every six unscaled seconds
 * CheckJoystick re-detects the controller and, on a change, asks GameManagerScript to refresh its
 * input module. The DisableMovements, DeactiveInputs and DeactivateEffects properties gate input,
 * and each has a flag that can forbid switching it back off.
 */
using System;
using System.Collections.Generic;
using AttributesExtension;
using UnityEngine;

public class InputManager : MonoBehaviour
{
    /// <summary>
    /// Cache for Instance, filled on first access.
    /// </summary>
    private static InputManager m_inputManager;

    /// <summary>
    /// Per-platform sprite sets assigned in the Inspector; Awake searches it by TargetPlatform.
    /// </summary>
    public PlatformSettings[] ConsoleSettingsData;

    /// <summary>
    /// Entry of ConsoleSettingsData whose TargetPlatform is XBOX360, or null when none matches,
    /// since Array.Find returns default.
    /// </summary>
    private PlatformSettings Xbox360Settings;

    private PlatformSettings PS4Settings;

    public float LeftStickSensibility = 1f;

    /// <summary>
    /// Set from Application.platform by CheckPlatform during Awake.
    /// </summary>
    [HideInInspector]
    public static RuntimePlatform CurrentPlatform;

    /// <summary>
    /// LeftX and LeftY are the movement axes. Switching DisableMovements on zeroes them, and
    /// ReadInputs does not write them while it stays on.
    /// </summary>
    [HideInInspector]
    public static float LeftX;

    [HideInInspector]
    public static float LeftY;

    /// <summary>
    /// Right stick axes; every gamepad read copies them into CameraX and CameraY, and the keyboard
    /// never writes them.
    /// </summary>
    [HideInInspector]
    public static float RightX;

    [HideInInspector]
    public static float RightY;

    [HideInInspector]
    public static float CameraX;

    [HideInInspector]
    public static float CameraY;

    [HideInInspector]
    public static float DPadX;

    [HideInInspector]
    public static float DPadY;

    /// <summary>
    /// Jump follows the jump button but is forced false while SkipCurrentJump is set; LedgeUp
    /// follows the same button and ignores SkipCurrentJump.
    /// </summary>
    [HideInInspector]
    public static bool Jump;

    [HideInInspector]
    public static bool LedgeUp;

    [HideInInspector]
    public static bool Interact;

    [HideInInspector]
    public static bool Knife;

    [HideInInspector]
    public static bool KobitoDuplicate;

    [HideInInspector]
    public static bool Kobito;

    [HideInInspector]
    public static bool Flute;

    [HideInInspector]
    public static bool Temari;

    [HideInInspector]
    public static bool Umbrella;

    /// <summary>
    /// UmbrellaJumpDown and UmbrellaJumpUP are the press and release edges of the jump button, each
    /// true for a single frame.
    /// </summary>
    [HideInInspector]
    public static bool UmbrellaJumpDown;

    [HideInInspector]
    public static bool UmbrellaJumpUP;

    [HideInInspector]
    public static bool Lantern;

    [HideInInspector]
    public static bool Pinch;

    /// <summary>
    /// On a pad, Pinch is still read but PinchDown stays false and reading does not stop for pinch;
    /// on keyboard, Q is not read at all.
    /// </summary>
    public bool PinchDisabled;

    /// <summary>
    /// Rising edge of Pinch: true only on the frame Pinch turns on.
    /// </summary>
    [HideInInspector]
    public static bool PinchDown;

    /// <summary>
    /// Pinch value from the previous pad read, used to derive PinchDown.
    /// </summary>
    private static bool PinchPreviousValue;

    [HideInInspector]
    public static bool Hamsa;

    [HideInInspector]
    public static bool Mafura;

    [HideInInspector]
    public static bool Mask;

    [HideInInspector]
    public static bool BottonOption;

    [HideInInspector]
    public static bool BottonPadPress;

    /// <summary>
    /// Suppresses Jump while set; each mapping clears it once its jump button is released, so the
    /// next press jumps again.
    /// </summary>
    public static bool SkipCurrentJump;

    /// <summary>
    /// Backing fields for the three gate properties below; setting them through the properties
    /// applies the Allow rules and logs the caller.
    /// </summary>
    private static bool m_DisableMovements;

    private static bool m_DeactiveInputs;

    public static bool m_DeactivateEffects;

    /// <summary>
    /// When one of these is false, its property accepts only true. Example: with
    /// AllowReenablingMovements false, DisableMovements = false is refused until the flag is true
    /// again.
    /// </summary>
    public static bool AllowReenablingMovements = true;

    public static bool AllowReenablingInputs = true;

    public static bool AllowReactivatingEffects = true;

    /// <summary>
    /// Mapping that ReadInputs uses; set by CheckPlatform and by the periodic CheckJoystick.
    /// </summary>
    [HideInInspector]
    public static ControllerTypes CurrentControllerType;

    /// <summary>
    /// Instance copy of CurrentControllerType; Update compares the two to notice a change.
    /// </summary>
    public ControllerTypes thisCurrentControllerType;

    private Vector2 MouseCircleClamp = new Vector2(77f, 77f);

    private RuntimePlatform[] MultiControllerPlatforms;

    /// <summary>
    /// Unscaled time of the last controller check, so detection keeps running while Time.timeScale
    /// is 0.
    /// </summary>
    private float m_TimerForCheckJoystick;

    /// <summary>
    /// Filled in Awake with every KeyCode name. The any-key methods parse entries back into KeyCode
    /// by index, so Awake must run first.
    /// </summary>
    public string[] KeyCodeNames;

    /// <summary>
    /// One character per non-empty joystick slot: slot i is stored as the first character of i+1,
    /// so connected slots 0 and 2 give '1' and '3'.
    /// </summary>
    public List<char> CurrentActiveJoysticks = new List<char>();

    /// <summary>
    /// Keyboard axis values computed in CheckKeyboardNoReset before they are merged into LeftX and
    /// LeftY.
    /// </summary>
    private float LeftXTemp;

    private float LeftYTemp;

    private float RightYTemp;

    private float RightXTemp;

    /// <summary>
    /// Jump-button states captured at the start of ReadInputs; CheckKeyboardNoReset clears
    /// SkipCurrentJump only when all three are released.
    /// </summary>
    private bool keyboardJumpflag = false;

    private bool xboxjumpflag = false;

    private bool ds4jumpflag = false;

    /// <summary>
    /// Finds the component once and caches it. Unity's bool conversion treats a destroyed object as
    /// false, so a destroyed instance triggers a new search. When none is active it logs an error
    /// and returns null.
    /// </summary>
    public static InputManager Instance
    {
        get
        {
            if (!m_inputManager)
            {
                m_inputManager = FindObjectOfType(typeof(InputManager)) as InputManager;
                if (!m_inputManager)
                {
                    Debug.LogError("There needs to be one active InputManager script on a GameObject in your scene.");
                }
            }
            return m_inputManager;
        }
    }

    /// <summary>
    /// True while any keyboard or mouse key in the scanned range is held. With a gamepad selected,
    /// it is also true when a held joystick button belongs to a joystick listed in
    /// CurrentActiveJoysticks.
    /// </summary>
    [HideInInspector]
    public static bool Any
    {
        get
        {
            if (CurrentControllerType == ControllerTypes.KeyBoard)
            {
                return Instance.KeyboardAndMouseAnyKey();
            }
            else
            {
                return Instance.KeyboardAndMouseAnyKey() || (Instance.CurrentActivateJoysticksAnyKey());
            }
        }
    }

    /// <summary>
    /// With the keyboard it reads the raw keyboard axes directly; otherwise it reports the stick
    /// values stored by the last ReadInputs.
    /// </summary>
    [HideInInspector]
    public static bool AnyAxis
    {
        get
        {
            if (CurrentControllerType == ControllerTypes.KeyBoard)
            {
                return Input.GetAxisRaw("KeyboardVertical") != 0f || Input.GetAxisRaw("KeyboardHorizontal") != 0f;
            }
            else
            {
                return LeftX != 0f || LeftY != 0f || RightX != 0f || RightY != 0f;
            }
        }
    }

    /// <summary>
    /// Accepts any value while AllowReenablingMovements is true; otherwise only true is taken and
    /// false is refused with a warning. Each accepted set logs the calling method's name from stack
    /// frame 1, and turning movement off zeroes LeftX and LeftY at once.
    /// </summary>
    public static bool DisableMovements
    {
        get
        {
            return m_DisableMovements;
        }
        set
        {
            if (AllowReenablingMovements || value)
            {
                System.Diagnostics.StackTrace stackTrace = new System.Diagnostics.StackTrace();
                Debug.Log("Disable movements set as " + value + ",  caller method : " + stackTrace.GetFrame(1).GetMethod().Name);
                m_DisableMovements = value;
                if (m_DisableMovements)
                {
                    LeftX = 0f;
                    LeftY = 0f;
                }
            }
            else
            {
                Debug.LogWarning("Tried to change DisableMovements to " + value + " but AllowReenablingMovements is false.");
            }
        }
    }

    /// <summary>
    /// Same gating as DisableMovements, but under AllowReenablingInputs. Every accepted set, even
    /// to the current value, calls ResetInputs. While the value is true, Update skips ReadInputs,
    /// so the cleared values stay cleared.
    /// </summary>
    public static bool DeactiveInputs
    {
        get
        {
            return m_DeactiveInputs;
        }
        set
        {
            if (AllowReenablingInputs || value)
            {
                System.Diagnostics.StackTrace stackTrace = new System.Diagnostics.StackTrace();
                Debug.Log("Deactive inputs set as " + value + ",  caller method : " + stackTrace.GetFrame(1).GetMethod().Name);
                m_DeactiveInputs = value;
                ResetInputs();
            }
            else
            {
                Debug.LogWarning("Tried to change DeactiveInputs to " + value + " but AllowReenablingInputs is false.");
            }
        }
    }

    /// <summary>
    /// Stores and logs the value under AllowReactivatingEffects, with the same only-true rule as
    /// the other gates.
    /// </summary>
    public static bool DeactivateEffects
    {
        get
        {
            return m_DeactivateEffects;
        }
        set
        {
            if (AllowReactivatingEffects || value)
            {
                m_DeactivateEffects = value;
                System.Diagnostics.StackTrace stackTrace = new System.Diagnostics.StackTrace();
                Debug.Log("Deactivate Effects set as " + value + ",  caller method : " + stackTrace.GetFrame(1).GetMethod().Name);
            }
            else
            {
                Debug.LogWarning("Tried to change DeactivateEffects to " + value + " but AllowReactivatingEffects is false.");
            }
        }
    }

    /// <summary>
    /// Looks up the console settings, caches the KeyCode names, then detects the platform and
    /// controller. On desktop, CheckPlatform calls CheckJoystick, which fills
    /// CurrentActiveJoysticks. The timer starts here, so the first periodic recheck comes six
    /// seconds later.
    /// </summary>
    public void Awake()
    {
        Xbox360Settings = Array.Find(ConsoleSettingsData, (PlatformSettings data) => data.TargetPlatform == RuntimePlatform.XBOX360);
        PS4Settings = Array.Find(ConsoleSettingsData, (PlatformSettings data) => data.TargetPlatform == RuntimePlatform.PS4);
        KeyCodeNames = Enum.GetNames(typeof(KeyCode));
        CheckPlatform();
        m_TimerForCheckJoystick = Time.unscaledTime;
    }

    private void Update()
    {
        if (!DeactiveInputs)
        {
            ReadInputs();
        }

        // Example: last checked at 10.0 s; at 16.1 s the difference 6.1 exceeds 6, so detection
        // runs and the timer becomes 16.1.
        if (Time.unscaledTime - m_TimerForCheckJoystick > 6f)
        {
            m_TimerForCheckJoystick = Time.unscaledTime;
            CurrentControllerType = CheckJoystick();
            if (thisCurrentControllerType != CurrentControllerType)
            {
                thisCurrentControllerType = CurrentControllerType;
                // Runs only on a real change, so the input module is not refreshed every six
                // seconds.
                GameManagerScript.Instant.UpdateInputModule();
            }
        }
    }

    /// <summary>
    /// Zeroes all eight axes and clears the action flags through chained assignments; Mask,
    /// PinchDown and PinchPreviousValue are not touched.
    /// </summary>
    public static void ResetInputs()
    {
        LeftX = (LeftY = (RightX = (RightY = (CameraX = (CameraY = (DPadX = (DPadY = 0f)))))));
        Flute = (Kobito = (KobitoDuplicate = (Knife = (Interact = (LedgeUp = (Jump = false))))));
        Pinch = (Lantern = (UmbrellaJumpDown = (Umbrella = (Temari = (UmbrellaJumpUP = false)))));
        BottonPadPress = (BottonOption = (Hamsa = (Mafura = false)));
        SkipCurrentJump = false;
    }

    /// <summary>
    /// Merges keyboard and mouse into what a pad mapping just wrote. Booleans are ORed, so either
    /// device can trigger an action. An axis takes the keyboard value only when the pad left it at
    /// exactly 0.
    /// </summary>
    private void CheckKeyboardNoReset()
    {
        if (!PinchDisabled)
        {
            Pinch |= Input.GetKey(KeyCode.Q);
            PinchDown |= Input.GetKeyDown(KeyCode.Q);

            // Holding Q ends the merge here, so the remaining values stay as the pad wrote them.
            if (Pinch)
            {
                return;
            }
        }

        Jump |= !SkipCurrentJump ? Input.GetButton("KeyboardSpace") : false;
        LedgeUp |= Input.GetButton("KeyboardSpace");
        Kobito |= Input.GetButtonDown("Keyboard1");
        KobitoDuplicate |= Input.GetMouseButtonDown(0);
        Interact |= Input.GetButtonDown("KeyboardE");
        Knife |= Input.GetButtonDown("KeyboardF");
        Temari |= Input.GetMouseButton(1);
        Flute |= Input.GetButton("KeyboardR");
        Lantern |= Input.GetButton("KeyboardS");
        Umbrella |= Input.GetButton("KeyboardD");
        UmbrellaJumpUP |= Input.GetButtonUp("KeyboardSpace");
        UmbrellaJumpDown |= Input.GetButtonDown("KeyboardSpace");
        Hamsa |= Input.GetButton("KeyboardA");
        Mafura |= Input.GetKeyDown(KeyCode.W);
        Mask |= Input.GetKey(KeyCode.C);
        BottonOption |= Input.GetButtonDown("KeyboardEsc");
        BottonPadPress |= Input.GetKeyDown(KeyCode.Tab);

        if (!m_DisableMovements)
        {
            // Holding Shift halves keyboard movement: for example, a full-right reading of 1
            // becomes 0.5.
            LeftYTemp = (float)Input.GetAxis("KeyboardVertical") / (Input.GetButton("KeyboardShift") ? 2f : 1f);
            LeftXTemp = (float)Input.GetAxis("KeyboardHorizontal") / (Input.GetButton("KeyboardShift") ? 2f : 1f);

            // The pad wins when it has input. A stick LeftX of 0.6 stays 0.6, while a centred
            // stick (0, or inside the 0.2 dead zone) lets a keyboard value of 1 through.
            if ((LeftY == 0f && LeftYTemp != LeftY))
            {
                LeftY = LeftYTemp;
            }

            if ((LeftX == 0f && LeftXTemp != LeftX))
            {
                LeftX = LeftXTemp;
            }
        }

        // The flags come from ReadInputs, so a jump button held on any device keeps the skip
        // active.
        if (SkipCurrentJump && !keyboardJumpflag && !xboxjumpflag && !ds4jumpflag)
        {
            SkipCurrentJump = false;
        }
    }

    /// <summary>
    /// Writes the fields for the selected device with plain assignments, then ORs in the keyboard.
    /// While Pinch is held and not disabled, a mapping returns right after the pinch values. The
    /// other fields then keep the previous frame's values, and the keyboard merge is skipped.
    /// </summary>
    public void ReadInputs()
    {
        // Read on every call, whatever mapping is active, for CheckKeyboardNoReset.
        keyboardJumpflag = Input.GetButton("KeyboardSpace");
        xboxjumpflag = Input.GetButton("XboxA");
        ds4jumpflag = Input.GetButton("PS4Cross");
        if (CurrentControllerType == ControllerTypes.KeyBoard)
        {
            if (!PinchDisabled)
            {
                Pinch = Input.GetKey(KeyCode.Q);
                PinchDown = Input.GetKeyDown(KeyCode.Q);

                if (Pinch)
                {
                    return;
                }
            }

            // SkipCurrentJump blocks Jump but not LedgeUp, which reads the same key.
            Jump = !SkipCurrentJump ? Input.GetButton("KeyboardSpace") : false;
            LedgeUp = Input.GetButton("KeyboardSpace");
            Kobito = Input.GetButtonDown("Keyboard1");
            KobitoDuplicate = Input.GetMouseButtonDown(0);
            Interact = Input.GetButtonDown("KeyboardE");
            Knife = Input.GetButtonDown("KeyboardF");
            Temari = Input.GetMouseButton(1);
            Flute = Input.GetButton("KeyboardR");
            Lantern = Input.GetButton("KeyboardS");
            Umbrella = Input.GetButton("KeyboardD");
            UmbrellaJumpUP = Input.GetButtonUp("KeyboardSpace");
            UmbrellaJumpDown = Input.GetButtonDown("KeyboardSpace");
            Hamsa = Input.GetButton("KeyboardA");
            BottonOption = Input.GetButtonDown("KeyboardEsc");
            BottonPadPress = Input.GetKeyDown(KeyCode.Tab);
            Mafura = Input.GetKeyDown(KeyCode.W);
            Mask = Input.GetKey(KeyCode.C);

            if (!m_DisableMovements)
            {
                LeftY = (float)Input.GetAxis("KeyboardVertical") / (Input.GetButton("KeyboardShift") ? 2f : 1f);
                LeftX = (float)Input.GetAxis("KeyboardHorizontal") / (Input.GetButton("KeyboardShift") ? 2f : 1f);
            }

            // Releasing the jump key ends the skip, so the next press jumps.
            if (SkipCurrentJump && !Input.GetButton("KeyboardSpace"))
            {
                SkipCurrentJump = false;
            }
        }
        else if (CurrentControllerType == ControllerTypes.XBOX360)
        {
            // PinchPower
            Pinch = Input.GetAxisRaw("XboxDPadY") < -0.1f;
            // Pinch means D-pad Y below -0.1. PinchDown is true for one frame when Pinch goes from
            // false to true, and stays false under PinchDisabled even though Pinch still tracks
            // the D-pad.
            if (!PinchPreviousValue && Pinch && !PinchDisabled)
            {
                PinchDown = true;
            }
            else
            {
                PinchDown = false;
            }
            PinchPreviousValue = Pinch;
            // A held pinch owns the frame: no other input is read, including the keyboard merge.
            if (Pinch && !PinchDisabled)
            {
                return;
            }

            if (!m_DisableMovements)
            {
                LeftY = Input.GetAxis("LeftStickY");
                // Dead zone on the horizontal axis only: |x| <= 0.2 reads as 0, so 0.15 gives 0
                // while -0.3 stays -0.3.
                LeftX = Mathf.Abs(Input.GetAxis(("LeftStickX"))) <= 0.2f ? 0 : Input.GetAxis(("LeftStickX"));
            }
            RightY = Input.GetAxis("XboxRightStickY");
            RightX = Input.GetAxis("XboxRightStickX");
            CameraY = RightY;
            CameraX = RightX;

            DPadY = Input.GetAxis("XboxDPadY");
            DPadX = Input.GetAxis("XboxDPadX");
            Jump = !SkipCurrentJump ? Input.GetButton("XboxA") : false;
            LedgeUp = Input.GetButton("XboxA");
            Kobito = Input.GetButtonDown("XboxB");
            KobitoDuplicate = Input.GetButtonDown("XboxX");
            Interact = Input.GetButtonDown("XboxY");
            Knife = Input.GetButton("XboxX");
            Temari = Input.GetButton("XboxRB");
            Flute = Input.GetButton("XboxLB");
            // Triggers are read as axes; any non-zero reading counts as pressed.
            if (Input.GetAxis("XboxRT") != 0f)
            {
                Lantern = true;
            }
            else
            {
                Lantern = false;
            }

            UmbrellaJumpUP = Input.GetButtonUp("XboxA");
            UmbrellaJumpDown = Input.GetButtonDown("XboxA");
            if (Input.GetAxis("XboxLT") != 0f)
            {
                Umbrella = true;
            }
            else
            {
                Umbrella = false;
            }

            Hamsa = Input.GetButton("XboxR3");
            Mafura = Input.GetButtonDown("XboxL3");
            Mask = Input.GetButton("XboxRB");
            BottonOption = Input.GetButtonDown("XboxStart");
            BottonPadPress = Input.GetButtonDown("XboxBack");

            if (SkipCurrentJump && !Input.GetButton("XboxA"))
            {
                SkipCurrentJump = false;
            }
        }
        else if (Input.GetJoystickNames()[0] == "Wireless Gamepad")
        {
            // PinchPower
            Pinch = Input.GetAxisRaw("XboxDPadY") < -0.1f;
            // This mapping is chosen for any type other than KeyBoard and XBOX360 when the first
            // joystick name is "Wireless Gamepad". That check runs before the PS4 check, and the
            // mapping still reads the Xbox D-pad axis for pinch.
            if (!PinchPreviousValue && Pinch && !PinchDisabled)
            {
                PinchDown = true;
            }
            else
            {
                PinchDown = false;
            }
            PinchPreviousValue = Pinch;
            if (Pinch && !PinchDisabled)
            {
                return;
            }

            if (!m_DisableMovements)
            {
                LeftY = Input.GetAxis("JoyCon(L) StickY");
                LeftX = Input.GetAxis("JoyCon(L) StickX");
            }


            RightY = Input.GetAxis("JoyCon(R) StickY");
            RightX = Input.GetAxis("JoyCon(R) StickX");
            CameraY = RightY;
            CameraX = RightX;
            // Down overrides up, so holding both gives -1; in the same way, left overrides right.
            DPadY = Input.GetButton("JoyCon(L) DpadUp") ? 1 : 0;
            DPadY = Input.GetButton("JoyCon(L) DpadDown") ? -1 : DPadY;
            DPadX = Input.GetButton("JoyCon(L) DpadRight") ? 1 : 0;
            DPadX = Input.GetButton("JoyCon(L) DpadLeft") ? -1 : DPadX;
            Jump = !SkipCurrentJump ? Input.GetButton("JoyCon(R) B") : false;
            Interact = Input.GetButtonDown("JoyCon(R) X");
            Knife = Input.GetButtonDown("JoyCon(R) Y");
            Temari = Input.GetButton("JoyCon(R) R");
            Flute = Input.GetButton("JoyCon(L) L");
            if (Input.GetAxis("JoyCon(R) ZR") != 0f)
            {
                Lantern = true;
            }
            else
            {
                Lantern = false;
            }

            if (Input.GetAxis("JoyCon(L) ZL") != 0f)
            {
                Umbrella = true;
            }
            else
            {
                Umbrella = false;
            }

            Hamsa = Input.GetButton("JoyCon(R) StickBtm");
            Mafura = Input.GetButtonDown("PS4L3");
            Mask = Input.GetButton("PS4R1");
            BottonOption = Input.GetButtonDown("JoyCon(R) +");
            BottonPadPress = Input.GetButtonDown("JoyCon(L) -");

            if (SkipCurrentJump && !Input.GetButton("JoyCon(R) B"))
            {
                SkipCurrentJump = false;
            }
        }
        else if (CurrentControllerType == ControllerTypes.PS4)
        {
            // PinchPower
            Pinch = Input.GetAxisRaw("PS4DPadY") < -0.1f;
            // PS4 reads pinch from its own D-pad axis; otherwise the pinch logic matches the Xbox
            // mapping.
            if (!PinchPreviousValue && Pinch && !PinchDisabled)
            {
                PinchDown = true;
            }
            else
            {
                PinchDown = false;
            }
            PinchPreviousValue = Pinch;
            if (Pinch && !PinchDisabled)
            {
                return;
            }

            if (!m_DisableMovements)
            {
                LeftY = Input.GetAxis("LeftStickY");
                LeftX = Mathf.Abs(Input.GetAxis(("LeftStickX"))) <= 0.2f ? 0 : Input.GetAxis(("LeftStickX"));
            }

            RightY = Input.GetAxis("PS4RightStickY");
            RightX = Input.GetAxis("PS4RightStickX");
            CameraY = RightY;
            CameraX = RightX;
            DPadY = Input.GetAxis("PS4DPadY");
            DPadX = Input.GetAxis("PS4DPadX");
            Jump = !SkipCurrentJump ? Input.GetButton("PS4Cross") : false;
            LedgeUp = Input.GetButton("PS4Cross");
            Kobito = Input.GetButtonDown("PS4Circle");
            KobitoDuplicate = Input.GetButtonDown("PS4Square");
            Interact = Input.GetButtonDown("PS4Triangle");
            Knife = Input.GetButton("PS4Square");
            Temari = Input.GetButton("PS4R1");
            Flute = Input.GetButton("PS4L1");
            // Unlike the Xbox mapping, R2 and L2 are read here as buttons rather than trigger
            // axes.
            Lantern = Input.GetButton("PS4R2");

            UmbrellaJumpUP = Input.GetButtonUp("PS4Cross");
            UmbrellaJumpDown = Input.GetButtonDown("PS4Cross");
            Umbrella = Input.GetButton("PS4L2");
            Hamsa = Input.GetButton("PS4R3");
            Mafura = Input.GetButtonDown("PS4L3");
            Mask = Input.GetButton("PS4R1");
            BottonOption = Input.GetButtonDown("PS4Option");
            BottonPadPress = Input.GetButtonDown("PS4Pad");

            if (SkipCurrentJump && !Input.GetButton("PS4Cross"))
            {
                SkipCurrentJump = false;
            }
        }
        else
        {
            // PinchPower
            Pinch = Input.GetAxisRaw("XboxDPadY") < -0.1f;
            // Fallback for XboxOne, Switch and any type not matched above; it repeats the Xbox 360
            // mapping.
            if (!PinchPreviousValue && Pinch && !PinchDisabled)
            {
                PinchDown = true;
            }
            else
            {
                PinchDown = false;
            }
            PinchPreviousValue = Pinch;
            if (Pinch && !PinchDisabled)
            {
                return;
            }

            if (!m_DisableMovements)
            {
                LeftY = Input.GetAxis("LeftStickY");
                LeftX = Mathf.Abs(Input.GetAxis(("LeftStickX"))) <= 0.2f ? 0 : Input.GetAxis(("LeftStickX"));
            }
            RightY = Input.GetAxis("XboxRightStickY");
            RightX = Input.GetAxis("XboxRightStickX");
            CameraY = RightY;
            CameraX = RightX;

            DPadY = Input.GetAxis("XboxDPadY");
            DPadX = Input.GetAxis("XboxDPadX");
            Jump = !SkipCurrentJump ? Input.GetButton("XboxA") : false;
            LedgeUp = Input.GetButton("XboxA");
            Kobito = Input.GetButtonDown("XboxB");
            KobitoDuplicate = Input.GetButtonDown("XboxX");
            Interact = Input.GetButtonDown("XboxY");
            Knife = Input.GetButton("XboxX");
            Temari = Input.GetButton("XboxRB");
            Flute = Input.GetButton("XboxLB");
            if (Input.GetAxis("XboxRT") != 0f)
            {
                Lantern = true;
            }
            else
            {
                Lantern = false;
            }

            UmbrellaJumpUP = Input.GetButtonUp("XboxA");
            UmbrellaJumpDown = Input.GetButtonDown("XboxA");
            if (Input.GetAxis("XboxLT") != 0f)
            {
                Umbrella = true;
            }
            else
            {
                Umbrella = false;
            }

            Hamsa = Input.GetButton("XboxR3");
            Mafura = Input.GetButtonDown("XboxL3");
            Mask = Input.GetButton("XboxRB");
            BottonOption = Input.GetButtonDown("XboxStart");
            BottonPadPress = Input.GetButtonDown("XboxBack");

            if (SkipCurrentJump && !Input.GetButton("XboxA"))
            {
                SkipCurrentJump = false;
            }
        }

        // Skipped whenever a mapping returned early because of pinch.
        CheckKeyboardNoReset();
    }

    /// <summary>
    /// Desktop players and editors detect the pad from joystick names; consoles get a fixed type.
    /// An unlisted platform only logs a warning and leaves CurrentControllerType as it was.
    /// </summary>
    private void CheckPlatform()
    {
        CurrentPlatform = Application.platform;
        switch (CurrentPlatform)
        {
            case RuntimePlatform.WindowsEditor:
                CurrentControllerType = CheckJoystick();
                break;
            case RuntimePlatform.WindowsPlayer:
                CurrentControllerType = CheckJoystick();
                break;
            case RuntimePlatform.OSXEditor:
                CurrentControllerType = CheckJoystick();
                break;
            case RuntimePlatform.LinuxPlayer:
                CurrentControllerType = CheckJoystick();
                break;
            case RuntimePlatform.OSXPlayer:
                CurrentControllerType = CheckJoystick();
                break;
            case RuntimePlatform.LinuxEditor:
                CurrentControllerType = CheckJoystick();
                break;
            case RuntimePlatform.PS4:
                CurrentControllerType = ControllerTypes.PS4;
                break;
            case RuntimePlatform.XboxOne:
                CurrentControllerType = ControllerTypes.XboxOne;
                break;
            case RuntimePlatform.Switch:
                CurrentControllerType = ControllerTypes.Switch;
                break;
            default:
                Debug.LogWarning("Unknown or not supported platform!");
                break;
        }
    }

    /// <summary>
    /// Logs the first held key in KeyCode name order and stops; logs nothing when no key is held.
    /// </summary>
    [Button]
    public void AnyButtonDebug()
    {
        for (int i = 0; i < KeyCodeNames.Length; i++)
        {
            if (Input.GetKey((KeyCode)Enum.Parse(typeof(KeyCode), KeyCodeNames[i])))
            {
                DebugExtension.ExtendedDebug("key name: " + Enum.Parse(typeof(KeyCode), KeyCodeNames[i]).ToString());
                break;
            }
        }
    }

    /// <summary>
    /// Scans only the KeyCode names at indices 1 to 140, parsing each name back into its KeyCode.
    /// </summary>
    public bool KeyboardAndMouseAnyKey()
    {
        for (int i = 1; i < 141; i++)
        {
            if (Input.GetKey((KeyCode)Enum.Parse(typeof(KeyCode), KeyCodeNames[i])))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Scans names from index 161 to the end. A held key counts only if the character at position 8
    /// of its name matches a character in CurrentActiveJoysticks. On a hit it logs the key and the
    /// list, then returns true.
    /// </summary>
    public bool CurrentActivateJoysticksAnyKey()
    {
        for (int i = 161; i < KeyCodeNames.Length; ++i)
        {
            KeyCode keyCode = (KeyCode)Enum.Parse(typeof(KeyCode), KeyCodeNames[i]);
            if (Input.GetKey(keyCode) && CurrentActiveJoysticks.Exists(x => x == KeyCodeNames[i][8]))
            {
                string joystics = string.Empty;
                DebugExtension.Log(KeyCodeNames[i]);
                foreach (char c in CurrentActiveJoysticks)
                {
                    joystics += c + "   ";
                }
                DebugExtension.Log("existing joysticks: " + joystics);
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Checks joystick buttons 0 to 19 by name for a press this frame. The first hit clears the
    /// console, logs the button and calls Debug.Break, which pauses play in the editor.
    /// </summary>
    public bool AnyButton()
    {
        for (int i = 0; i < 20; i++)
        {
            if (Input.GetKeyDown("joystick button " + i))
            {
                DebugExtension.ClearConsole();
                DebugExtension.ExtendedDebug("joystick button " + i + ": true");
                Debug.Break();
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Rebuilds CurrentActiveJoysticks, then the first recognised name decides: "Wireless
    /// Controller" gives PS4, and either listed Xbox 360 name gives XBOX360. Unknown names are
    /// logged and skipped. No names, or only empty slots, give KeyBoard; non-empty but unrecognised
    /// names give XBOX360.
    /// </summary>
    private ControllerTypes CheckJoystick()
    {
        string[] joysticks = Input.GetJoystickNames();
        CurrentActiveJoysticks.Clear();
        for (int i = 0; i < joysticks.Length; i++)
        {
            // Unity reports a disconnected slot as an empty string, so such slots are skipped
            // while the slot index still advances.
            if (!string.IsNullOrEmpty(joysticks[i]))
            {
                CurrentActiveJoysticks.Add((i + 1).ToString()[0]);
            }
        }

        if (joysticks.Length > 0)
        {
            bool flag = false;
            for (int i = 0; i < joysticks.Length; i++)
            {
                if (!string.IsNullOrEmpty(joysticks[i]))
                {
                    flag = true;
                    switch (joysticks[i])
                    {
                        case "Wireless Controller":
                            return ControllerTypes.PS4;
                        case "Controller (XBOX 360 For Windows)":
                        case "Controller (Xbox 360 Wireless Receiver for Windows)":
                            return ControllerTypes.XBOX360;
                        default:
                            Debug.LogWarning("Controller not supported" + joysticks[i]);
                            break;
                    }
                }
            }

            if (!flag)
            {
                return ControllerTypes.KeyBoard;
            }
        }
        else
        {
            return ControllerTypes.KeyBoard;
        }

        return ControllerTypes.XBOX360;
    }

    /// <summary>
    /// Unity serializes enum fields by their integer value, so reordering members changes what
    /// thisCurrentControllerType holds in saved scenes.
    /// </summary>
    [Serializable]
    public enum ControllerTypes
    {
        PS4,
        XBOX360,
        XboxOne,
        KeyBoard,
        Switch
    }


}
