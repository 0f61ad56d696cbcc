/*
 * Crossfades two audio sources in the same three ways as the lights: a timed fade, an alternating
 * loop with a pause, or a position blend while affectedObj is inside the zone. Awake records a
 * reference volume per sound. It is taken from the sound's AudioTriggerSystem when
 * useAudioTriggerAsRef is set, otherwise from the source. FadeMusic fades to given volumes, while
 * the alternating loop uses each sound's min and max. Starting either one stops every running
 * coroutine.
 */
using System.Collections;
using UnityEngine;

public class FadeBetweenSounds : MonoBehaviour
{
    public AudioSource sound_A;
    [Range(0, 1)]
    public float sound_A_minVolume;
    [Range(0, 1)]
    public float sound_A_maxVolume;
    public AudioSource sound_B;
    [Range(0, 1)]
    public float sound_B_minVolume;
    [Range(0, 1)]
    public float sound_B_maxVolume;

    [Tooltip("Required if used with a collider as trigger.")]
    public bool useZoneForFading;
    public bool useAudioTriggerAsRef;
    public AudioTriggerSystem sound_A_trigger;
    public AudioTriggerSystem sound_B_trigger;

    public StartSound startSound = StartSound.Invalid;
    public float fadeSpeed = 1f;
    public float waitBetweenLoop;
    public BoxCollider zone;
    public GameObject affectedObj;

    private StartSound lastActiveSound = StartSound.Invalid;
    private bool fadeBetweenSounds;
    private bool isFading;

    private WaitForSeconds betweenFade;

    // values from sounds for soft fade
    private float sound_A_volume;
    private float sound_B_volume;

    private float currentFadeProgress;

    private Vector3 zoneCenter;
    private Vector3 zoneSize;

    private void Awake()
    {
        if (useAudioTriggerAsRef)
        {
            // A missing trigger falls back to the AudioSource's own volume.
            sound_A_volume = sound_A_trigger != null ? sound_A_trigger.volume : sound_A.volume;
            sound_B_volume = sound_B_trigger != null ? sound_B_trigger.volume : sound_B.volume;
        }
        else
        {
            sound_A_volume = sound_A.volume;
            sound_B_volume = sound_B.volume;
        }
    }

    void Start()
    {
        lastActiveSound = startSound;
        betweenFade = new WaitForSeconds(waitBetweenLoop);

        // Any value other than Sound_A, Invalid included, silences A. Reference volumes were read
        // in Awake, before this, so they keep the scene values.
        if (startSound == StartSound.Sound_A)
            sound_B.volume = 0f;
        else
            sound_A.volume = 0f;
    }

    /// <summary>
    /// Fade into a sound, Sound_A or Sound_B
    /// </summary>
    public void FadeMusic(StartSound activeMusic)
    {
        // The chosen sound goes to its reference volume and the other to 0; for example, Sound_A
        // with a reference of 0.8 fades to (0.8, 0). Invalid fades both to 0.
        FadeMusic(
            activeMusic == StartSound.Sound_A ? sound_A_volume : 0f,
            activeMusic == StartSound.Sound_B ? sound_B_volume : 0f
            );
    }

    /// <summary>
    /// Fade between both musics
    /// </summary>
    public void FadeMusic(float targetVolumeSoundLeft, float targetVolumeSoundRight)
    {
        // Stops the alternating loop and any fade already running, so only this fade writes volumes.
        StopFadeBetween();
        StopAllCoroutines();
        StartCoroutine(FadeSoundsRoutine(targetVolumeSoundLeft, targetVolumeSoundRight));
    }

    public void StartFadeBetween()
    {
        StopAllCoroutines();
        fadeBetweenSounds = true;
        StartCoroutine(FadeBetweenSoundsRoutine());
    }

    public void StopFadeBetween()
    {
        fadeBetweenSounds = false;
    }

    private void OnTriggerStay(Collider other)
    {
        if (zone != null && useZoneForFading && other.gameObject == affectedObj)
        {
            zoneCenter = transform.position;
            zoneSize = zone.size;

            float minXZone = zoneCenter.x - (zoneSize.x * 0.5f);
            float zoneSizeX = (zoneCenter.x + (zoneSize.x * 0.5f)) - minXZone;
            float lightDistance = other.transform.position.x - minXZone;

            // Same percentage as in FadeBetweenLights: the player's x across zone.size.x centered
            // on this object. At 25 %, A plays at 75 % of its reference volume and B at 25 %.
            float relativPosition = (lightDistance * 100) / zoneSizeX;
            if (relativPosition > 100) relativPosition = 100;
            float fadeValueForLigt_A = 100 - relativPosition;

            sound_A.volume = sound_A_volume * fadeValueForLigt_A / 100;
            sound_B.volume = sound_B_volume * relativPosition / 100;
        }
    }

    private IEnumerator FadeBetweenSoundsRoutine()
    {
        // Alternation starts from lastActiveSound, which FadeMusic also updates, so the loop
        // continues from whichever sound was faded to last.
        while (fadeBetweenSounds)
        {
            Debug.Log("Fade to " + (lastActiveSound == StartSound.Sound_A ? StartSound.Sound_B : StartSound.Sound_A));
            yield return StartCoroutine(FadeSoundsRoutine(lastActiveSound == StartSound.Sound_A ? StartSound.Sound_B : StartSound.Sound_A));
            yield return betweenFade;
        }
    }

    /// <summary>
    /// Used only by the alternating loop: targets are the min and max ranges, not the reference
    /// volumes, and lastActiveSound changes only once the fade completes.
    /// </summary>
    private IEnumerator FadeSoundsRoutine(StartSound targetSound)
    {
        isFading = true;
        currentFadeProgress = 0f;

        float sound_A_startVolume = sound_A.volume;
        float sound_B_startVolume = sound_B.volume;
        while (currentFadeProgress < 1f)
        {
            float newSound_A_volume = Mathf.Lerp(
                sound_A_startVolume,
                targetSound == StartSound.Sound_A ? sound_A_maxVolume : sound_A_minVolume,
                currentFadeProgress
            );

            float newSound_B_volume = Mathf.Lerp(
                sound_B_startVolume,
                targetSound == StartSound.Sound_B ? sound_B_maxVolume : sound_B_minVolume,
                currentFadeProgress
            );

            sound_A.volume = newSound_A_volume;
            sound_B.volume = newSound_B_volume;

            currentFadeProgress += Time.deltaTime * fadeSpeed;
            yield return null;
        }

        isFading = false;
        lastActiveSound = targetSound;
    }

    private IEnumerator FadeSoundsRoutine(float targetVolumeSoundLeft, float targetVolumeSoundRight)
    {
        float progress = 0f;
        float startVolumeSoundLeft = sound_A.volume;
        float startVolumeSoundRight = sound_B.volume;

        // Targets are clamped to 0..1; the loop writes lerped volumes while progress is at most 1,
        // then sets the exact targets.
        targetVolumeSoundLeft = Mathf.Clamp01(targetVolumeSoundLeft);
        targetVolumeSoundRight = Mathf.Clamp01(targetVolumeSoundRight);

        while (progress <= 1f)
        {
            float leftVol = Mathf.Lerp(startVolumeSoundLeft, targetVolumeSoundLeft, progress);
            float rightVol = Mathf.Lerp(startVolumeSoundRight, targetVolumeSoundRight, progress);

            sound_A.volume = leftVol;
            sound_B.volume = rightVol;

            progress += Time.deltaTime * fadeSpeed;
            yield return null;
        }

        sound_A.volume = targetVolumeSoundLeft;
        sound_B.volume = targetVolumeSoundRight;

        // The louder side becomes the last active sound; equal targets, both 0 included, count as
        // Sound_A.
        lastActiveSound = targetVolumeSoundLeft < targetVolumeSoundRight ? StartSound.Sound_B : StartSound.Sound_A;
    }
}
