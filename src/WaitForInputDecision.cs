/*
 * Decision that reports whether the input selected by Input is currently active, reading only
 * static InputManager state and not the controller. Axis entries count as active when their value
 * is nonzero in either direction. Button entries return the InputManager flag unchanged, and
 * values without a case give false.
 */
using UnityEngine;
using CnControls;

[CreateAssetMenu(menuName = "PluggableAI/Decisions/WaitForInput")]
public class WaitForInputDecision : Decision
{
    /// <summary>
    /// This is chosen per asset, so each asset waits on exactly one input.
    /// </summary>
    public InputsNames Input;

    public override bool Decide(StateController m_Controller)
    {
        return WaitForInput(m_Controller);
    }

    bool WaitForInput(StateController m_Controller)
    {
        switch (Input)
        {
            // Example: LeftX at -0.4 or 0.4 returns true; only an exact 0 returns false, so even
            // slight stick drift counts.
            case InputsNames.LeftX:
                if (InputManager.LeftX != 0)
                    return true;

                return false;

            case InputsNames.LeftY:
                if (InputManager.LeftY != 0)
                    return true;

                return false;

            case InputsNames.RightX:
                if (InputManager.RightX != 0)
                    return true;

                return false;

            case InputsNames.RightY:
                if (InputManager.RightY != 0)
                    return true;

                return false;

            case InputsNames.CameraX:
                if (InputManager.CameraX != 0)
                    return true;

                return false;

            case InputsNames.CameraY:
                if (InputManager.CameraY != 0)
                    return true;

                return false;

            // The DPad axes use the same nonzero test as the sticks and the camera.
            case InputsNames.DPadX:
                if (InputManager.DPadX != 0)
                    return true;

                return false;

            case InputsNames.DPadY:
                if (InputManager.DPadY != 0)
                    return true;

                return false;

            // From here on, each case returns its InputManager field directly, with no threshold
            // or conversion.
            case InputsNames.Jump:
                return InputManager.Jump;

            case InputsNames.LedgeUp:
                return InputManager.LedgeUp;

            case InputsNames.Interact:
                return InputManager.Interact;

            case InputsNames.Knife:
                return InputManager.Knife;

            case InputsNames.KobitoDuplicate:
                return InputManager.KobitoDuplicate;

            case InputsNames.Kobito:
                return InputManager.Kobito;

            case InputsNames.Flute:
                return InputManager.Flute;

            case InputsNames.Temari:
                return InputManager.Temari;

            case InputsNames.Umbrella:
                return InputManager.Umbrella;

            case InputsNames.UmbrellaJumpDown:
                return InputManager.UmbrellaJumpDown;

            case InputsNames.UmbrellaJumpUP:
                return InputManager.UmbrellaJumpUP;

            case InputsNames.Lantern:
                return InputManager.Lantern;

            case InputsNames.Pinch:
                return InputManager.Pinch;

            case InputsNames.PinchDown:
                return InputManager.PinchDown;

            case InputsNames.Hamsa:
                return InputManager.Hamsa;

            case InputsNames.BottonOption:
                return InputManager.BottonOption;

            case InputsNames.BottonPadPress:
                return InputManager.BottonPadPress;

            // Any InputsNames value without its own case ends up here and never reports input.
            default:
                return false;
        }
    }
}
