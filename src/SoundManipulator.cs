/*
 * Fades an AudioSource's volume toward targetVolume over several frames in a coroutine; a flag
 * lets only one fade run at a time.
 */
using UnityEngine;
using System.Collections;

public class SoundManipulator : MonoBehaviour {
    public AudioSource targetSource;
    [Range(0, 1)]
    public float targetVolume;
    public float fadeSpeed = 1f;
    bool fading = false;

    public void ManipulateSound()
    {
        if(targetSource != null)
        {
            if (fading == false)
            {
                fading = true;
                StartCoroutine(Manipulate());
            }
        }          
    }

    IEnumerator Manipulate()
    {
        // The loop ends once the volume is within 0.05 of the target, and the volume is then set
        // exactly. For example, a fade from 0 to 0.5 at fadeSpeed 1 takes about 0.45 s before the
        // snap.
        while (targetSource.volume < targetVolume - .05f || targetSource.volume > targetVolume + .05f)
        {
            if (targetVolume > targetSource.volume)
            {
                float volume = Time.deltaTime * fadeSpeed;
                if (targetSource.volume + volume > targetVolume)
                {
                    volume = targetVolume - targetSource.volume;
                }
                targetSource.volume += volume;
            }
            else if (targetVolume < targetSource.volume)
            {
                float volume = Time.deltaTime * fadeSpeed;
                if (targetSource.volume - volume < targetVolume)
                {
                    volume = targetSource.volume - targetVolume;
                }
                targetSource.volume -= volume;
            }
            yield return null;
        }
        targetSource.volume = targetVolume;
        fading = false;
    }

    void OnDisable()
    {
        // Clearing the flag after stopping the coroutine lets the next ManipulateSound call start
        // a new fade.
        StopAllCoroutines();
        fading = false;
    }
}
