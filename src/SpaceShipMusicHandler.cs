/*
 * Plays background music as an optional intro followed by a loop, each through an
 * AudioTriggerSystem with its own AudioSource. The start routine waits frame by frame for the
 * intro to stop before starting the loop. FadeIn raises whichever source is playing toward that
 * trigger's configured volume, taking FadeInDuration seconds per full unit of volume. FadeOut
 * lowers the active source at two units per second and then sets both sources to zero.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SpaceShipMusicHandler : MonoBehaviour {

    public AudioTriggerSystem IntroMusic;
    public AudioTriggerSystem LoopMusic;
    public bool OnStart;
    public float FadeInDuration = 2;

    void Start () {
        if (OnStart)
            StartBackgroundMusic(false);
	}


    public void StartBackgroundMusic(bool skipIntro)
    {
        StartCoroutine(StartBackgroundMusicRoutine(skipIntro));
    }

    public void StopBackgroundMusic()
    {
        if (IntroMusic != null)
            IntroMusic.Stop();
        LoopMusic.Stop();
    }

    public void FadeInMusic()
    {
        Debug.Log("(FadeInMusic)");
        StartCoroutine(FadeIn());
    }

    public void FadeOutMusic()
    {
        Debug.Log("(FadeOutMusic)");
        StartCoroutine(FadeOut());
    }

    IEnumerator StartBackgroundMusicRoutine(bool skipIntro)
    {
        Debug.Log("(StartBackgroundMusicRoutine) Start");

        if (IntroMusic != null && !skipIntro)
        {
            IntroMusic.Play();
            while (IntroMusic.IsPlaying)
            {
                yield return null;
            }
        }

        if (LoopMusic != null)
        {
            if (LoopMusic.targetSource.volume == 0)
                LoopMusic.PlayMute();
            else
                LoopMusic.Play();
        }

        Debug.Log("(StartBackgroundMusicRoutine) Finish");
    }

    IEnumerator FadeIn()
    {
        Debug.Log("(FadeIn-Routine) Start Intro on: " + (IntroMusic != null && IntroMusic.IsPlaying) + " Loop on: " + LoopMusic.IsPlaying);

        if (IntroMusic != null && IntroMusic.IsPlaying)
        {
            while (IntroMusic.targetSource.volume < IntroMusic.volume)
            {
                // Adding deltaTime / FadeInDuration makes a rise from 0 to 1 take FadeInDuration
                // seconds, 2 s at the default; the assignment after the loop removes the last
                // frame's overshoot.
                IntroMusic.targetSource.volume += Time.deltaTime / FadeInDuration;
                yield return null;
            }

            IntroMusic.targetSource.volume = IntroMusic.volume;
        }

        // The intro and the loop are faded one after the other, not together; a loop that is not
        // playing gets its target volume at once, so it is audible whenever it starts.
        if (LoopMusic.IsPlaying)
        {
            while (LoopMusic.targetSource.volume < LoopMusic.volume)
            {
                LoopMusic.targetSource.volume += Time.deltaTime / FadeInDuration;
                yield return null;
            }

            LoopMusic.targetSource.volume = LoopMusic.volume;
        }
        else
        {
            LoopMusic.targetSource.volume = LoopMusic.volume;
        }

        Debug.Log("(FadeIn-Routine) Finish");
    }

    IEnumerator FadeOut()
    {
        Debug.Log("(FadeOut-Routine) Start");

        // The intro's source counts as active while it is playing, otherwise the loop's; sources
        // that are not playing are zeroed first so they are silent if they start during the fade.
        AudioSource currentActiveSource = IntroMusic != null && IntroMusic.targetSource.isPlaying ? IntroMusic.targetSource : LoopMusic.targetSource;

        if(IntroMusic != null && !IntroMusic.targetSource.isPlaying)
        {
            IntroMusic.targetSource.volume = 0;
        }

        if(!LoopMusic.targetSource.isPlaying)
        {
            LoopMusic.targetSource.volume = 0;
        }

        while (currentActiveSource.volume > 0f )
        {
            // At 2 units per second, a source at volume 1 reaches 0 in about half a second.
            currentActiveSource.volume -= Time.deltaTime * 2;
            yield return null;
        }

        // Both volumes are set to 0 at the end, whichever source was faded.
        if (IntroMusic != null)
            IntroMusic.targetSource.volume = 0;
        LoopMusic.targetSource.volume = 0;

        Debug.Log("(FadeOut-Routine) Finish");
    }
}
