/*
 * Picks a random clip, volume and pitch from the configured ranges and plays it on the given
 * source.
 */
using UnityEngine;


[CreateAssetMenu(menuName = "AdvanceScriptableLogic/AudioEvents/Simple")]
public class SimpleAudioEvent : AudioEvent
{
    public AudioClip[] clips;
    public RangedFloat volume;

    [MinMaxRange(0, 2)]
    public RangedFloat pitch;

    public override void Play(AudioSource source)
    {
        // An empty clip array plays nothing.
        if (clips.Length == 0) return;

        // The int overload of Random.Range excludes its upper bound, so the index stays inside the
        // array.
        source.clip = clips[Random.Range(0, clips.Length)];
        source.volume = Random.Range(volume.minValue, volume.maxValue);
        source.pitch = Random.Range(pitch.minValue, pitch.maxValue);
        source.Play();
    }
}
