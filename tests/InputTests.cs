/*
 * These tests exercise InputManager: keyboard and pad mapping, pad detection from joystick names,
 * the movement, input and effect gates with their re-enabling latches, MIDI knob events, and the
 * on-screen prompts that follow the controller in use. Launch reopens every static gate before
 * starting PersistentScene, because those gates are shared across tests. Controller changes are
 * polled, so tests wait several seconds after changing the joystick names before checking.
 */
using MidiJack;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class InputTests : EngineTest
{
    /// <summary>PersistentScene (its InputManager) with the input gates open, as a fresh launch has them.</summary>
    internal static GameManagerScript Launch()
    {
        // The Allow latches are set to true first so that the gates can then be set to false, the
        // same order Grounded uses.
        InputManager.AllowReenablingInputs = InputManager.AllowReenablingMovements = InputManager.AllowReactivatingEffects = true;
        InputManager.DisableMovements = InputManager.DeactivateEffects = false;
        return PersistentScene.Launch();
    }

    [Fact]
    public void InputManagerReadsTheKeyboardThenDetectsAPadAndTellsTheGameAndThePrompts()
    {
        GameManagerScript gm = Launch();
        GameObject prompt = new GameObject("Prompt");
        prompt.AddComponent<Image>();
        // The two sprites serve only as distinct references, compared with Assert.Same to see
        // which one the prompt shows.
        Sprite keys = Sprite.Create(null, new Rect(), Vector2.zero);
        Sprite pad = Sprite.Create(null, new Rect(), Vector2.zero);
        prompt.AddComponent<SetPlatformControlPrompt>().platforms = new[]
        {
            new ControlImage { Controller = InputManager.ControllerTypes.KeyBoard, RelatedSprite = keys },
            new ControlImage { Controller = InputManager.ControllerTypes.PS4, RelatedSprite = pad },
        };
        Assert.Equal(InputManager.ControllerTypes.KeyBoard, InputManager.CurrentControllerType);
        // With no joystick names, the keyboard is current, and the prompt already shows the
        // keyboard sprite without a frame having run.
        Assert.Same(keys, prompt.GetComponent<Image>().sprite);

        EngineHost.SetButton("KeyboardSpace", true);
        EngineHost.SetKey(KeyCode.C, true);
        EngineHost.SetButton("KeyboardShift", true);
        // The four presses together set Jump, LedgeUp, UmbrellaJumpDown and Mask in one frame. A
        // full keyboard axis of -1 reads as -0.5.
        EngineHost.SetAxis("KeyboardHorizontal", -1f);
        Frames(1);
        Assert.True(InputManager.Jump && InputManager.LedgeUp && InputManager.UmbrellaJumpDown && InputManager.Mask);
        Assert.Equal(-0.5f, InputManager.LeftX);
        // Reset and relaunch start the pad half of the test from a fresh engine; only the sprites
        // are reused.
        EngineHost.Reset();

        gm = Launch();
        prompt = new GameObject("Prompt");
        prompt.AddComponent<Image>();
        prompt.AddComponent<SetPlatformControlPrompt>().platforms = new[]
        {
            new ControlImage { Controller = InputManager.ControllerTypes.KeyBoard, RelatedSprite = keys },
            new ControlImage { Controller = InputManager.ControllerTypes.PS4, RelatedSprite = pad },
        };
        // The joystick name is set 6.5 s after launch, and the next 6 s are enough for polling to
        // switch to PS4. The switch also changes the menu's submit button and the prompt sprite.
        Seconds(6.5f);
        EngineHost.SetJoystickNames("Wireless Controller");
        Seconds(6f);
        Assert.Equal(InputManager.ControllerTypes.PS4, InputManager.CurrentControllerType);
        Assert.Equal("MenuSubmitPS4", gm.standaloneInputModule.submitButton);
        Assert.Same(pad, prompt.GetComponent<Image>().sprite);

        // A stick value of 0.15 is read as 0, while 0.8 passes through unchanged, unlike the
        // halved keyboard axis. Cross maps to Jump and R2 to Lantern.
        EngineHost.SetAxis("LeftStickX", 0.15f);
        EngineHost.SetButton("PS4Cross", true);
        EngineHost.SetButton("PS4R2", true);
        Frames(1);
        Assert.Equal(0f, InputManager.LeftX);
        Assert.True(InputManager.Jump && InputManager.Lantern);
        EngineHost.SetAxis("LeftStickX", 0.8f);
        Frames(1);
        Assert.Equal(0.8f, InputManager.LeftX);
    }

    [Fact]
    public void TheGatesClearAndHoldTheInputsAndTheirLatchesRefuseReenabling()
    {
        Launch();
        EngineHost.SetAxis("KeyboardHorizontal", 1f);
        EngineHost.SetButton("KeyboardS", true);
        Frames(1);
        // Setting DisableMovements zeroes LeftX immediately and keeps it at zero on the next
        // frame, while the non-movement Lantern input stays active.
        InputManager.DisableMovements = true;
        Assert.Equal(0f, InputManager.LeftX);
        Frames(1);
        Assert.Equal(0f, InputManager.LeftX);
        Assert.True(InputManager.Lantern);
        InputManager.DisableMovements = false;
        Frames(1);
        Assert.Equal(1f, InputManager.LeftX);

        GameObject blocker = new GameObject("Cutscene");
        // Adding DisableInputsOnEnable deactivates inputs at once. Clearing the gate by hand is
        // undone within two frames while the blocker is active, and disabling the blocker clears
        // it.
        blocker.AddComponent<DisableInputsOnEnable>();
        Assert.True(InputManager.DeactiveInputs);
        Assert.False(InputManager.Lantern);
        InputManager.DeactiveInputs = false;
        Frames(2);
        Assert.True(InputManager.DeactiveInputs);
        Assert.Equal(0f, InputManager.LeftX);
        blocker.SetActive(false);
        Frames(1);
        Assert.False(InputManager.DeactiveInputs);
        Assert.True(InputManager.Lantern);

        // With AllowReactivatingEffects false, the assignment of false to DeactivateEffects is
        // ignored. The latch and gate are reopened at the end so the shared statics are left open.
        InputManager.AllowReactivatingEffects = false;
        InputManager.DeactivateEffects = true;
        InputManager.DeactivateEffects = false;
        Assert.True(InputManager.DeactivateEffects);
        InputManager.AllowReactivatingEffects = true;
        InputManager.DeactivateEffects = false;
    }

    [Fact]
    public void MidiKnobsFireTheMatchingEventsScaledToTheirRange()
    {
        Launch();
        float received = -1f;
        int count = 0;
        MidiManager midi = new GameObject("Midi").AddComponent<MidiManager>();
        // The event watches channel 1, control 7, fires only for values above 10, and scales 0 to
        // 127 onto 0 to 2. A value of 127 therefore arrives as 2.
        MidiManager.MidiEvent knob = new MidiManager.MidiEvent { Channel = MidiChannel.Ch1, CommandNumber = 7, InvokeCondition = MidiManager.Operation.GreaterThan, ValueToCompare = 10, UseCustomRange = true, CustomRangeMin = 0f, CustomRangeMax = 2f, Event = new MidiManager.MidiUnityEvent() };
        knob.Event.AddListener(v => { received = v; count++; });
        midi.MidiEvents.Add(knob);
        Frames(1);

        MidiMaster.SendKnob(MidiChannel.Ch1, 7, 127);
        Assert.Equal(2f, received, 3);
        // A value of 5 fails the above-10 test and channel 2 does not match, so the listener has
        // run only once. The events fire inside SendKnob, with no frame needed.
        MidiMaster.SendKnob(MidiChannel.Ch1, 7, 5);
        MidiMaster.SendKnob(MidiChannel.Ch2, 7, 127);
        Assert.Equal(1, count);
    }

    [Fact]
    public void ThePromptsShowTheHintAndRunTheEventOfTheControllerInUse()
    {
        // Setting the name before Launch makes PS4 the controller from the start. The hints object
        // stays inactive until its fields and events are wired.
        EngineHost.SetJoystickNames("Wireless Controller");
        Launch();
        GameObject hints = new GameObject("Hints");
        hints.SetActive(false);
        InputPrompt prompt = hints.AddComponent<InputPrompt>();
        prompt.pcInput = PersistentScene.Child(hints, "PC");
        prompt.ps4Input = PersistentScene.Child(hints, "PS4");
        prompt.xboxInput = PersistentScene.Child(hints, "Xbox");
        string ran = null;
        ControlEvent On(InputManager.ControllerTypes type)
        {
            ControlEvent control = new ControlEvent { Controller = type, EventToExecute = new UnityEngine.Events.UnityEvent() };
            control.EventToExecute.AddListener(() => ran = type.ToString());
            return control;
        }
        hints.AddComponent<EventAccordingToControl>().platforms = new[] { On(InputManager.ControllerTypes.KeyBoard), On(InputManager.ControllerTypes.PS4), On(InputManager.ControllerTypes.XBOX360) };
        hints.SetActive(true);
        Frames(1);
        Assert.Equal("PS4", ran);
        // The PS4 event has run, but every hint stays hidden while the main menu is showing.
        // Hiding the menu reveals only the PS4 hint.
        Assert.False(prompt.ps4Input.activeSelf || prompt.pcInput.activeSelf || prompt.xboxInput.activeSelf);
        CanvasManager.Instance.MainMenuObj.SetActive(false);
        Frames(1);
        Assert.True(prompt.ps4Input.activeSelf && !prompt.pcInput.activeSelf && !prompt.xboxInput.activeSelf);

        // With another popup open, the switch to the Xbox name still runs the XBOX360 event after
        // 6.5 s, but the hints stay hidden until the popup closes.
        CanvasManager.Instance.SetOtherPopupOpen(true);
        EngineHost.SetJoystickNames("Controller (XBOX 360 For Windows)");
        Seconds(6.5f);
        Assert.Equal("XBOX360", ran);
        Assert.False(prompt.ps4Input.activeSelf || prompt.pcInput.activeSelf || prompt.xboxInput.activeSelf);
        CanvasManager.Instance.SetOtherPopupOpen(false);
        Frames(2);
        Assert.True(prompt.xboxInput.activeSelf && !prompt.ps4Input.activeSelf && !prompt.pcInput.activeSelf);
    }
}
