/*
 * Plays named sounds from an inspector-filled list, giving each one its own AudioSource on this
 * object at Awake and keeping the object across scene loads. Play and PlayWithFade look a sound up
 * by name and start it directly or through a per-frame fade-in. They then start PlayNext, which
 * waits for the source to stop and requests the sound named in NextSong, so sounds can chain. Each
 * Sound keeps the handle of its running fade, so a new fade stops the old one before it touches
 * the volume. Setting StartDestroy waits until nothing plays and then destroys the object.
 */
using UnityEngine;
using UnityEngine.Audio;
using System.Collections;
using System;
using UnityEngine.Events;

public class LevelAudioManager : MonoBehaviour
{

    public Sound[] MySounds;
    /// <summary>
    /// While true, Play and PlayWithFade return at once, which also ends any chain that PlayNext
    /// would continue.
    /// </summary>
    public bool DontPlayNewSounds;
    private bool m_StartDestroy;
    private bool m_IsCo;

    [Space]
    public float FadeingSpeed = 1f;

    /// <summary>
    /// The first Play or PlayWithFade call made while this is true is dropped and clears the flag.
    /// With the default of true, the first sound requested after load is swallowed, even one
    /// requested by PlayNext.
    /// </summary>
    public bool SkipNextSound = true;

    public float FadeSpeed
    {
        get
        {
            return FadeingSpeed;
        }
        set
        {
            FadeingSpeed = value;
        }
    }

    public bool StartDestroy
    {
        get
        {
            return m_StartDestroy;
        }
        set
        {
            // Only a true value starts the wait-then-destroy coroutine, and each true assignment
            // starts another one. Setting false does not stop one that is already running.
            m_StartDestroy = value;
            if (m_StartDestroy)
            {
                StartCoroutine(WiatBeforeDestory());
            }
        }
    }

    void Awake()
    {
        // Keeps the manager and its AudioSources through scene changes, so a sound started in one
        // level can keep playing in the next.
        DontDestroyOnLoad(gameObject);
        Init();
    }

    private void Init()
    {
        foreach (Sound s in MySounds)
        {
            // Each Sound gets one AudioSource with a copy of its clip, volume, pitch, loop and
            // mixer group. Every later method works only through s.source, so Init must run before
            // any of them.
            s.source = gameObject.AddComponent<AudioSource>();
            s.source.clip = s.clip;

            s.source.volume = s.volume;
            s.source.pitch = s.pitch;
            s.source.loop = s.loop;
            s.source.outputAudioMixerGroup = s.MixerTag;
            if (s.playOnAwake)
            {
                // Fades in at speed 1 toward the sound's own volume. For example, it goes from 0
                // to 0.5 in about half a second.
                s.RunningCoroutine = StartCoroutine(AudioFadeInCR(s, 1, s.volume));
                if (s.NextSong != null)
                {
                    StartCoroutine(PlayNext(s.source, s.NextSong));
                }
            }
        }
    }

    public void Play(string name)
    {
        if (DontPlayNewSounds) { return; }
        if (SkipNextSound)
        {
            SkipNextSound = false;
            return;
        }
        // Array.Find returns the first entry with this name, so a duplicate name hides every later
        // entry.
        Sound s = Array.Find(MySounds, sound => sound.name == name);
        if (s == null)
        {
            Debug.LogWarning("Sound: " + name + " not found!");
            return;
        }
        // A delayed sound is only scheduled with PlayDelayed and gets no PlayNext, so its NextSong
        // is not chained.
        if (s.delay == 0)
        {
            s.source.Play();
            StartCoroutine(PlayNext(s.source, s.NextSong));
        }
        else
        {
            s.source.PlayDelayed(s.delay);
        }
    }

    public void PlayWithFade(string name)
    {
        if (DontPlayNewSounds) { return; }
        if (SkipNextSound)
        {
            SkipNextSound = false;
            return;
        }
        Sound s = Array.Find(MySounds, sound => sound.name == name);
        if (s == null)
        {
            Debug.LogWarning("Sound: " + name + " not found!");
            return;
        }
        // A sound that is already playing is left alone, because AudioFadeInCR would reset its
        // volume to 0 and restart it.
        if (s.source.isPlaying)
        {
            Debug.LogWarning("Sound: " + name + " is already playing!");
            return;
        }
        if (s.delay == 0)
        {
            Debug.Log("Play with fade" + s.volume);
            if (s.RunningCoroutine != null)
            {
                StopCoroutine(s.RunningCoroutine);
            }
            s.RunningCoroutine = StartCoroutine(AudioFadeInCR(s, 1, s.volume));
            StartCoroutine(PlayNext(s.source, s.NextSong));
        }
        else
        {
            s.source.PlayDelayed(s.delay);
        }
    }

    public void ChangeVolume(string name, float vol)
    {
        Sound s = Array.Find(MySounds, sound => sound.name == name);
        if (s == null)
        {
            Debug.LogWarning("Sound: " + name + " not found!");
            return;
        }
        s.source.volume = vol;
    }

    public float GetVolume(string name)
    {
        Sound s = Array.Find(MySounds, sound => sound.name == name);
        if (s == null)
        {
            Debug.LogWarning("Sound: " + name + " not found!");
            // -1 signals a missing sound, since a real volume is never negative.
            return -1;
        }
        return s.source.volume;
    }

    public void Stop(string name)
    {
        Sound s = Array.Find(MySounds, sound => sound.name == name);
        if (s == null)
        {
            Debug.LogWarning("Sound: " + name + " not found!");
            return;
        }
        s.source.Stop();
    }

    public void StopAll()
    {

        foreach (Sound Snd in MySounds)
        {
            if (Snd == null)
            {
                Debug.LogWarning("Sound: " + name + " not found!");
                return;
            }
            if (Snd.source.isPlaying)
            {
                Snd.source.Stop();
            }
        }
    }

    public void StopAllWithFade(float speed = 1)
    {
        foreach (Sound Snd in MySounds)
        {
            if (Snd == null)
            {
                Debug.LogWarning("Sound: " + name + " not found!");
                return;
            }
            if (Snd.source.isPlaying)
            {
                if (Snd.RunningCoroutine != null)
                {
                    // Stopping the previous fade first keeps two coroutines from pushing the same
                    // volume in opposite directions.
                    StopCoroutine(Snd.RunningCoroutine);
                }
                Snd.RunningCoroutine = StartCoroutine(AudioFadeOutCR(Snd, speed));
            }
        }
    }


    public void StopWithFade(string name)
    {
        Sound Snd = Array.Find(MySounds, sound => sound.name == name);

        // A sound whose set volume is 0 is never faded out here.
        if (Snd.volume != 0 && Snd.source.isPlaying)
        {
            Debug.Log("Stop with fade" + Snd.volume);
            if (Snd.RunningCoroutine != null)
            {
                StopCoroutine(Snd.RunningCoroutine);
            }
            Snd.RunningCoroutine = StartCoroutine(AudioFadeOutCR(Snd, 1));
        }
    }

    public void StopWithFadeAndSpeed(string name, float speed)
    {
        Sound Snd = Array.Find(MySounds, sound => sound.name == name);

        if (Snd.volume != 0 && Snd.source.isPlaying)
        {
            Debug.Log("Stop with fade" + Snd.volume);
            if (Snd.RunningCoroutine != null)
            {
                StopCoroutine(Snd.RunningCoroutine);
            }
            // Unlike the name-only StopWithFade, this uses the stepped coroutine, where speed is
            // the number of seconds between 0.1 steps and not a rate.
            Snd.RunningCoroutine = StartCoroutine(StopWithFade(Snd, speed));
        }
    }


    public bool IsPlaying(string name)
    {
        Sound s = Array.Find(MySounds, sound => sound.name == name);
        return s.source.isPlaying;
    }

    public bool ArePlaying()
    {
        foreach (Sound Snd in MySounds)
        {
            // Returns true as soon as any one source is playing. WiatBeforeDestory polls this each
            // frame.
            if (Snd.source.isPlaying)
            {
                return true;
            }
        }

        return false;
    }

    public void AudioFadeIn(string name, float speed = 1, float finalVolume = 1)
    {
        Sound S = Array.Find(MySounds, sound => sound.name == name);
        S.RunningCoroutine = StartCoroutine(AudioFadeInCR(S, speed, finalVolume));

    }



    public void AudioFadeOut(string name, float speed = 1, float finalVolume = 0)
    {
        Sound S = Array.Find(MySounds, sound => sound.name == name);
        S.RunningCoroutine = StartCoroutine(AudioFadeOutCR(S, speed, finalVolume));
    }




    /// <summary>
    /// Restarts the source from volume 0, then adds speed times the frame time on each frame and
    /// clamps at finalVolume. For example, speed 1 toward 0.8 at 60 fps takes about 48 frames. A
    /// null speed falls back to FadeingSpeed.
    /// </summary>
    private IEnumerator AudioFadeInCR(Sound sound, float? speed = null, float? finalVolume = 1)
    {
        sound.source.volume = 0f;
        sound.source.Play();
        while (finalVolume.HasValue && sound.source.volume < finalVolume)
        {
            sound.source.volume += Time.deltaTime * (speed == null ? FadeingSpeed : speed.Value);
            if (finalVolume.HasValue)
            {
                if (sound.source.volume >= finalVolume)
                {
                    sound.source.volume = finalVolume.Value;
                }
            }
            yield return null;
        }
        sound.RunningCoroutine = null;
    }


    private IEnumerator AudioFadeOutCR(Sound sound, float? speed = null, float finalVolume = 0)
    {
        // Volume falls at speed units per second, so going from 1 to 0 at speed 2 takes about half
        // a second.
        while (sound.source.volume > finalVolume)
        {
            sound.source.volume -= Time.deltaTime * (speed == null ? FadeingSpeed : speed.Value);

            if (sound.source.volume <= finalVolume)
            {
                sound.source.volume = finalVolume;
            }
            yield return null;
        }
        // Only a fade to silence stops the source and puts its set volume back for the next play;
        // a partial fade leaves it playing at the lower level.
        if (finalVolume == 0)
        {
            sound.source.Stop();
            sound.source.volume = sound.volume;
        }
        sound.RunningCoroutine = null;
    }


    /// <summary>
    /// Polls every frame until the source stops. A looping source never stops on its own, so its
    /// NextSong plays only after an explicit Stop.
    /// </summary>
    public IEnumerator PlayNext(AudioSource s, string next)
    {
        while (s.isPlaying)
        {
            yield return null;
        }
        Play(next);
    }

    /// <summary>
    /// Lowers the volume by 0.1 every speed seconds of real time, so a timeScale of 0 does not
    /// stall it. From 0.5 with speed 0.1 it takes five steps, which is half a second. The source is
    /// then stopped and set back to the volume it had when the fade began.
    /// </summary>
    public IEnumerator StopWithFade(Sound s, float speed)
    {
        float initialVolume = s.source.volume;
        WaitForSecondsRealtime sec = new WaitForSecondsRealtime(speed);
        while (s.source.volume != 0)
        {
            s.source.volume -= 0.1f;
            yield return sec;
        }
        s.source.Stop();
        s.source.volume = initialVolume;
    }

    /// <summary>
    /// The caller must start this with StartCoroutine. It starts neither source and only moves
    /// their volumes once per second.
    /// </summary>
    public IEnumerator CrossFade(string from, string to, float time_From_To, float finalVolume)
    {
        AudioSource m_from = Array.Find(MySounds, sound => sound.name == from).source;
        AudioSource m_to = Array.Find(MySounds, sound => sound.name == to).source;
        bool m_Done = false;
        // One step of finalVolume / time_From_To is taken each second. Example: finalVolume 1 and
        // time_From_To 10 give steps of 0.1 every 1 s.
        float sec = finalVolume / time_From_To;
        WaitForSeconds Wait = new WaitForSeconds(1f);
        while (!m_Done)
        {
            m_from.volume -= sec;

            // from keeps falling after to has reached finalVolume, and the loop ends only once
            // both have settled.
            if (m_to.volume >= finalVolume)
            {
                if (m_from.volume <= 0)
                {
                    m_from.volume = 0;
                    m_Done = true;
                }
                m_to.volume = finalVolume;
            }
            else
            {
                m_to.volume += sec;
            }

            yield return Wait;
        }
    }

    public IEnumerator WiatBeforeDestory()
    {
        while (this.ArePlaying())
        {
            yield return null;
        }
        Destroy(gameObject);
    }
}
