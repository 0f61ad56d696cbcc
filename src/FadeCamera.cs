/*
 * Asset holding fade-in and fade-out settings and passing them to GameManagerScript.Instant's
 * FadeIn and FadeOut with null as the last argument.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "CameraFade", menuName = "CameraFader")]
public class FadeCamera : ScriptableObject
{
    [Header("FadeIn setup")]
    public float fadeInSpeed;
    public float fadeInDelay;
    public bool fadeInReenableInputsWhenDone;

    [Header("FadeOut setup")]
    public float fadeOutSpeed;
    public float fadeOutDelay;
    public bool fadeOutReenableInputsWhenDone;

    public void FadeIn()
    {
        GameManagerScript.Instant.FadeIn(fadeInSpeed, fadeInDelay, fadeInReenableInputsWhenDone, null);
    }
    public void FadeOut()
    {
        GameManagerScript.Instant.FadeOut(fadeOutSpeed, fadeOutDelay, fadeOutReenableInputsWhenDone, null);
    }
}
