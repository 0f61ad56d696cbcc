/*
 * Asset holding one AudioClip, exposed through Value; setting an object that is not a clip throws
 * an InvalidCastException.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "AdvanceScriptableLogic/Types/BasicTypes/AudioClip")]
public class ScriptableAudioClip : BaseType
{
    public override object Value
    {
        get
        {
            return Clip;
        }
        set
        {
            Clip = (AudioClip)value;
        }
    }

    public AudioClip Clip;
}
