/*
 * Maps this frame's Input.inputString to a KeyCode; only a single space or an uppercase A is
 * recognised, and everything else gives KeyCode.None.
 */
using UnityEngine;

public class InputExtension {

    public static KeyCode GetCurrentInput()
    {
        switch (Input.inputString)
        {
            case " ":
                return KeyCode.Space;

            case "A":
                return KeyCode.A;

            default:
                return KeyCode.None;
        }
    }
}
