/*
 * Plays one clip through an AudioSource with optional fades. Awake finds or adds the source. Play
 * copies the inspector settings onto it on every call, then either sets the volume at once or
 * fades in from zero. Stop either cuts the sound or fades it out before stopping. Fades run as
 * coroutines, and Play and Stop both stop every running coroutine first, so a new call cancels any
 * fade in progress.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;

public class AudioTrigger : MonoBehaviour
{
    public AudioClip audioFile;
    public AudioSource targetSource;
    public AudioMixerGroup mixerGroup;
    public bool useDistance2D;
    public SoundDistance2D distanceComponent;
    public bool createOwnAudioSource;
    [Range(0, 1)]
    public float spatialBlend;
    [Range(0, 1)]
    public float volume = 1.0f;
    public float playFadeSpeed = 1.0f;
    public float stopFadeSpeed = 1.0f;
    public bool loop;
    public bool playInstant;
    public bool stopInstant;

    public float minDistance = 1.0f;
    public float maxDistance = 500.0f;
    [Range(0, 256)]
    public int priority = 128;
    [Range(-3, 3)]
    public float pitch = 1.0f;

    void Awake()
    {
        if (targetSource == null)
        {
            // With no source assigned, a new AudioSource is added when the object has none or
            // createOwnAudioSource is set; otherwise the existing one is reused.
            if (GetComponent<AudioSource>() == null || createOwnAudioSource == true)
            {
                targetSource = gameObject.AddComponent<AudioSource>();
            }
            else
            {
                targetSource = GetComponent<AudioSource>();
            }
        }
        // This applies to an assigned source as well as a found or added one, so sound starts only
        // through Play.
        targetSource.playOnAwake = false;
    }

    public void Play()
    {
        if (targetSource != null)
        {
            targetSource.clip = audioFile;
            targetSource.loop = loop;

            targetSource.spatialBlend = spatialBlend;
            targetSource.minDistance = minDistance;
            targetSource.maxDistance = maxDistance;
            targetSource.priority = priority;
            targetSource.pitch = pitch;
            targetSource.outputAudioMixerGroup = mixerGroup;
            // Cancels a running fade-in or fade-out so it cannot keep changing the volume set
            // below.
            StopAllCoroutines();

            targetSource.Play();

            if (playInstant == true)
            {
                // Start with full volume
                if (useDistance2D == false)
                {
                    targetSource.volume = volume;
                }
                else
                {
                    // Start with current volume according to 2D Distance to player
                    targetSource.volume = distanceComponent.CurrentVolume;
                }
            }
            else
            {
                // Start with zero volume
                targetSource.volume = 0;
                // Start the fade in
                StartCoroutine(PlayRoutine());
            }
        }
    }

    /// <summary>
    /// Invoke is not a coroutine, so StopAllCoroutines in Stop does not cancel a pending delayed
    /// Play.
    /// </summary>
    public void PlayDelayed(float delay)
    {
        // Play the target Audiofile after a certain delay

        // Fire and forget
        Invoke("Play", delay);
    }
    IEnumerator PlayRoutine()
    {
        // Volume rises by playFadeSpeed per second until it reaches or passes volume; for example,
        // speed 1 and volume 0.8 take about 0.8 seconds.
        while (targetSource.volume < volume)
        {
            targetSource.volume += Time.deltaTime * playFadeSpeed;
            yield return null;
        }
    }

    public void Stop()
    {
        if (targetSource != null)
        {
            StopAllCoroutines();
            if (stopInstant == true)
            {
                targetSource.Stop();
            }
            else
            {
                StartCoroutine(StopRoutine());
            }
        }
    }
    /// <summary>
    /// The volume is left at or below zero after stopping, so the next Play() sets it again.
    /// Calling Stop during a fade-in ends the fade-in first.
    /// </summary>
    IEnumerator StopRoutine()
    {
        while (targetSource.volume > 0)
        {
            targetSource.volume -= Time.deltaTime * stopFadeSpeed;
            yield return null;
        }
        targetSource.Stop();
    }

    public void Pause()
    {
        if (targetSource != null)
        {
            targetSource.Pause();
        }
    }
}
