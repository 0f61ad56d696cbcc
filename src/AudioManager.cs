/*
 * Keeps a named list of sounds, gives each its own AudioSource on this GameObject at Awake, and
 * plays, fades, stops and chains them by name. Every public call finds its Sound with Array.Find
 * on the name, so the first entry with that name wins. Play and both PlayWithFade overloads pass
 * two gates: DontPlayNewSounds blocks them, and skipNextSound swallows exactly one call and then
 * clears itself. Chaining runs through PlayNext, which waits out the current clip and then calls
 * Play, so chained sounds meet the same gates. Fade-in and fade-out coroutines store themselves in
 * the Sound's RunningCoroutine so that a new fade can stop the old one first.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Audio;

public class AudioManager : MonoBehaviour
{
    /// <summary>
    /// Cached instance returned by AudioManagerInstant; Awake sets it, and the getter falls back to
    /// a scene search while it is unset.
    /// </summary>
    private static AudioManager m_AudioManager;

    public Sound[] sounds;
    public bool DontPlayNewSounds;

    /// <summary>
    /// Set while any StopWithFade coroutine runs; StopWithFade(string) starts nothing while it is
    /// true.
    /// </summary>
    private bool isCo;
    [Space]
    public float FadeingSpeed = 1;

    /// <summary>
    /// Starts true, so the first Play or PlayWithFade call only clears this flag and plays nothing.
    /// </summary>
    public bool skipNextSound = true;

    public static AudioManager AudioManagerInstant
    {
        get
        {
            // Unity's overloaded bool check treats a destroyed manager as missing, so the scene is
            // searched again after the cached one is destroyed.
            if (!m_AudioManager)
            {
                m_AudioManager = FindObjectOfType(typeof(AudioManager)) as AudioManager;

                if (!m_AudioManager)
                {
                    Debug.LogError("There needs to be one active AudioManager script on a GameObject in your scene.");
                }
            }

            return m_AudioManager;
        }
    }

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


    private void Awake()
    {
        m_AudioManager = gameObject.GetComponent<AudioManager>();


        // Sources are created here, so a Play or fade call made before this Awake finds source
        // unset. Each Sound's settings are copied once; later edits to a Sound's fields do not
        // reach its source, except that the fade-out coroutine restores source volume from
        // Sound.volume.
        foreach (Sound s in sounds)
        {
            s.source = gameObject.AddComponent<AudioSource>();
            s.source.clip = s.clip;
            s.source.volume = s.volume;
            s.source.pitch = s.pitch;
            s.source.loop = s.loop;
            s.source.outputAudioMixerGroup = s.MixerTag;

            // Sounds marked playOnAwake start at once and chain to their next sound using their
            // own rest-time settings, while Play chains with rest time off.
            if (s.playOnAwake)
            {
                s.source.Play();
                if(s.NextSong != null)
                {
                    StartCoroutine(PlayNext(s.source,s.NextSong, s.useRestTime, s.restTime));
                }
             
            }
        }
    }

    public void Play(string name)
    {
        // This gate holds for Play, both PlayWithFade overloads and every chained PlayNext.
        if(DontPlayNewSounds)
        {
            return;
        }
        else if (skipNextSound)
        {
            skipNextSound = false;
            return;
        }
       
           
        Debug.Log("Playing sound: " + name);
        Sound s = Array.Find(sounds, sound => sound.name == name);
        if (s == null)
        {
            Debug.LogWarning("Sound: " + name + " not found!");

            return;
        }

        // A nonzero delay goes to PlayDelayed in seconds, and no chain to a next sound is started
        // on that path.
        if(s.delay == 0)
        {
            s.source.Play();

            if (s.NextSong != string.Empty)
            {
                StartCoroutine(PlayNext(s.source, s.NextSong, false, 0.05f));
            }
        }
        else
        {
            s.source.PlayDelayed(s.delay);
        }
        
      
     
       
    }

    /// <summary>
    /// Starts the sound at volume zero and ramps it to its configured Sound.volume at 1 volume unit
    /// per second, so a volume of 0.8 takes about 0.8 s. A sound that is already playing is left
    /// untouched.
    /// </summary>
    public void PlayWithFade(string name)
    {
        if (DontPlayNewSounds)
        {
            return;
        }
        else if (skipNextSound)
        {
            skipNextSound = false;
            return;
        }

        Sound s = Array.Find(sounds, sound => sound.name == name);
        if (s == null)
        {
            Debug.LogWarning("Sound: " + name + " not found!");

            return;
        }
        else if (s.source.isPlaying)
        {
            Debug.LogWarning("Sound: " + name + " is already playing!");

            return;
        }

        if(s.delay == 0)
        {
            Debug.Log("Play with fade" + s.volume);
            // A fade still running on this Sound, such as a fade-out from StopAudioWithFade, is
            // stopped so it cannot lower the volume while this one raises it.
            if (s.RunningCoroutine != null)
            {
                StopCoroutine(s.RunningCoroutine);
            }
            s.RunningCoroutine = StartCoroutine(AudioFadeInCR(s, speed: 1f, finalVolume: s.volume));
            // The chain starts whether or not NextSong is set, and it waits the full clip length
            // because rest time is off.
            StartCoroutine(PlayNext(s.source, s.NextSong, false, 0.05f));
        }
        else
        {
            s.source.PlayDelayed(s.delay);
        }

      
        
     
    }
    /// <summary>
    /// Same as the one-argument overload, except the ramp rate is speed volume units per second;
    /// with volume 0.5 and speed 0.25 the fade-in takes about 2 s.
    /// </summary>
    public void PlayWithFade(string name, float speed)
    {
        if (DontPlayNewSounds)
        {
            return;
        }
        else if (skipNextSound)
        {
            skipNextSound = false;
            return;
        }

        Sound s = Array.Find(sounds, sound => sound.name == name);
        if (s == null)
        {
            Debug.LogWarning("Sound: " + name + " not found!");

            return;
        }
        else if (s.source.isPlaying)
        {
            Debug.LogWarning("Sound: " + name + " is already playing!");

            return;
        }

        if(s.delay == 0)
        {
            Debug.Log("Play with fade" + s.volume);
            if (s.RunningCoroutine != null)
            {
                StopCoroutine(s.RunningCoroutine);
            }
            s.RunningCoroutine = StartCoroutine(AudioFadeInCR(s, speed: speed, finalVolume: s.volume));
        StartCoroutine(PlayNext(s.source, s.NextSong, false, 0.05f));
        }
        else
        {
            s.source.PlayDelayed(s.delay);
        }
        
        
    }

    /// <summary>
    /// Writes only to the source; Sound.volume keeps its configured value, which a later fade-in
    /// targets and a fade-out restores.
    /// </summary>
    public void ChangeVolume(string name, float vol)
    {
        Sound s = Array.Find(sounds, sound => sound.name == name);
        if (s == null)
        {
            Debug.LogWarning("Sound: " + name + " not found!");

            return;
        }

        s.source.volume = vol;
    }

    public float GetVolume(string name)
    {
        Sound s = Array.Find(sounds, sound => sound.name == name);
        if (s == null)
        {
            Debug.LogWarning("Sound: " + name + " not found!");

            // -1 lies outside the 0 to 1 volume range, so callers can tell a missing name from a
            // silent sound.
            return -1;
        }

        return s.source.volume;
    }

    public void Stop(string name)
    {
        Sound s = Array.Find(sounds, sound => sound.name == name);
        if (s == null)
        {
            Debug.LogWarning("Sound: " + name + " not found!");

            return;
        }

        s.source.Stop();

    }

    public void StopAll()
    {


        // Stops each source at once, without fades; a null entry ends the loop, leaving later
        // entries playing.
        foreach (var s in sounds)
        {
            if (s == null)
            {
                Debug.LogWarning("Sound: " + name + " not found!");

                return;
            }

            if (s.source.isPlaying)
            {
                s.source.Stop();
            }

        }
    }

    public void StopAllWithFade(float speed = 1)
    {
        foreach (Sound s in sounds)
        {
            if (s == null)
            {
                Debug.LogWarning("Sound: " + name + " not found!");

                return;
            }

            if (s.source.isPlaying)
            {
                // One StopWithFade coroutine starts per playing source and all run together; speed
                // here is the real-time wait between 0.1 volume steps, not a rate.
                StartCoroutine(StopWithFade(s.source, speed));
            }
        }
    }

    public void StopWithFade(string name, float speed)
    {
        Sound s = Array.Find(sounds, sound => sound.name == name);
        // Nothing starts while any StopWithFade coroutine is running, when the configured volume
        // is zero, or when the source is silent.
        if (s.volume != 0 && !isCo && s.source.isPlaying)
        {

            Debug.Log("Stop with fade" + s.volume);
            StartCoroutine(StopWithFade(s.source,speed));



        }
    }


    public void StopAudioWithFade(string name, float speed)
    {
        Sound s = Array.Find(sounds, sound => sound.name == name);
        // The check reads the configured Sound.volume, not the source's current volume. This path
        // uses RunningCoroutine, so it cancels a running fade-in and a later PlayWithFade can
        // cancel it.
        if (s.volume != 0 && s.source.isPlaying)
        {
            Debug.Log("Stop with fade" + s.volume);
            if (s.RunningCoroutine != null)
            {
                StopCoroutine(s.RunningCoroutine);
            }
            s.RunningCoroutine = StartCoroutine(AudioFadeOutCR(s, speed));



        }
    }
    public bool IsPlaying(string name)
    {
        Sound s = Array.Find(sounds, sound => sound.name == name);

        return s.source.isPlaying;
    }

    /// <summary>
    /// Waits the clip's length in real time, which ignores Time.timeScale, shortened by restTime
    /// when useRestTime is set, then plays next by name. With a 10 s clip and restTime 0.5, the
    /// next sound starts after 9.5 s and overlaps the first by half a second.
    /// </summary>
    public IEnumerator PlayNext(AudioSource s, string next,bool useRestTime = false, float restTime = 0.05f)
    {
        Debug.Log("Waiting for Next Audio file "+ next + ". Current clip length: "+ s.clip.length + " and rest time: "+ (useRestTime ? restTime.ToString() : "off"));

        if (useRestTime)
        {
            yield return new WaitForSecondsRealtime(s.clip.length - restTime);
        }
        else
        {
            yield return new WaitForSecondsRealtime(s.clip.length);
        }

        Play(next);

    }

    /// <summary>
    /// Sets the source to zero and starts it, then each frame adds deltaTime times the rate and
    /// clamps at finalVolume. At 60 fps and rate 1 a step is about 0.017, so reaching 0.5 takes
    /// about 30 frames. If finalVolume is null the loop never runs and the source stays at zero.
    /// </summary>
    IEnumerator AudioFadeInCR(Sound sound, float? speed = null, float? finalVolume = 1)
    {

        sound.source.volume = 0;
        sound.source.Play();

        while (finalVolume != null && sound.source.volume < finalVolume)
        {
            sound.source.volume += Time.deltaTime * (speed ?? FadeingSpeed);
            if (finalVolume != null && sound.source.volume >= finalVolume)
            {
                sound.source.volume = (float)finalVolume;
            }
            yield return null;
        }

        // Cleared so that later callers see no fade running on this Sound.
        sound.RunningCoroutine = null;
    }

    /// <summary>
    /// Lowers the volume each frame by deltaTime times the rate down to finalVolume. At zero it
    /// stops the source and restores the configured Sound.volume, so the next Play starts at normal
    /// loudness.
    /// </summary>
    IEnumerator AudioFadeOutCR(Sound sound, float? speed = null, float finalVolume = 0)
    {

        while (sound.source.volume > finalVolume)
        {
            sound.source.volume -= Time.deltaTime * (speed ?? FadeingSpeed);
            if (sound.source.volume <= finalVolume)
            {
                sound.source.volume = finalVolume;
            }
            yield return null;
        }

        if (finalVolume == 0)
        {
            sound.source.Stop();
            sound.source.volume = sound.volume;
        }

        sound.RunningCoroutine = null;
    }

    /// <summary>
    /// Lowers the volume by 0.1 per step, with speed real-time seconds between steps, so a larger
    /// speed makes a slower fade: from 0.5 with speed 0.1 it takes about five steps, or 0.5 s.
    /// AudioSource clamps volume at zero, which ends the loop, and the starting volume is put back
    /// after Stop.
    /// </summary>
    public IEnumerator StopWithFade(AudioSource s,float speed)
    {
        float initialVolume = s.volume;
        isCo = true;
        WaitForSecondsRealtime sec = new WaitForSecondsRealtime(speed);
        while (s.volume != 0)
        {
            s.volume -= 0.1f;

            yield return sec;
        }

        s.Stop();
        s.volume = initialVolume;
        isCo = false;
    }

    /// <summary>
    /// Moves volume from one source to another without starting or stopping either, so both must
    /// already be playing to be heard. The last entry matching each name is used, and if either
    /// name is missing the coroutine ends at once.
    /// </summary>
    public IEnumerator CrossFade(string from, string to, float time_From_To, float finalVolume)
    {
        AudioSource m_from = null;
        AudioSource m_to = null;
        for (int i = 0; i < sounds.Length; i++)
        {
            if (sounds[i] != null && sounds[i].name == from)
            {
                m_from = sounds[i].source;
            }
        }

        for (int i = 0; i < sounds.Length; i++)
        {
            if (sounds[i] != null && sounds[i].name == to)
            {
                m_to = sounds[i].source;
            }
        }

        if (m_from == null || m_to == null)
        {
            yield break;
        }

        bool m_Done = false;
        // One step of finalVolume / time_From_To is taken each second. With finalVolume 1 and
        // time_From_To 4, that gives 0.25 per step every 1 s, about 4 s in total.
        float sec = finalVolume / time_From_To;
        // WaitForSeconds follows Time.timeScale, unlike the real-time waits in PlayNext and
        // StopWithFade, so a paused game holds the cross-fade.
        WaitForSeconds Wait = new WaitForSeconds(1f);

        // The loop ends only on a step where m_to is already at finalVolume and m_from has reached
        // zero; m_to is pinned to finalVolume on each such step.
        while (!m_Done)
        {
            m_from.volume -= sec;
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
}
