/*
 * Float asset whose value is the Speed field, passed as the fade argument when named audio is
 * started or stopped through the AudioManager instance.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "AdvanceScriptableLogic/Types/DerivedScripts/AudioManagerFunctions")]
public class AudioManagerFunctionsFloat : Floats
{
    public float Speed = 1;
    /// <summary>
    /// Reading or writing FloatValue reads or writes Speed directly, so the two are always the same
    /// number.
    /// </summary>
    public override float FloatValue
    {
        get
        {
            return Speed;
        }
        set
        {
            Speed = value;
        }
    }

    public void AudioFadeOut(string name)
    {
        AudioManager.AudioManagerInstant.StopAudioWithFade(name, Speed);
    }

    public void AudioFadeIn(string name)
    {
        AudioManager.AudioManagerInstant.PlayWithFade(name, Speed);
    }
}
