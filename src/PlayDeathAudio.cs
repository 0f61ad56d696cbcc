/*
 * Fades the exposed mixer parameter "MasterVol" through GameManagerScript.Instant.Mixer. Play also
 * plays the death audio event and fades down to NoSoundVolume. PlayWithoutDeath fades without the
 * event, either to NoSoundVolume or by a given number of decibels. End fades back up to the
 * recorded starting level. Each start call stops running fades and restores the recorded level
 * before its coroutine reads it again. Fades use unscaled time, so they run while the game is
 * paused.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Audio;

[RequireComponent(typeof(AudioSource))]
public class PlayDeathAudio : MonoBehaviour
{
    //Singleton Instance
    static PlayDeathAudio m_PlayDeathAudio;
    /// <summary>
    /// Finds the component in the scene on first access if Start has not cached it yet.
    /// </summary>
    public static PlayDeathAudio PlayDeathAudioInstance
    {
        get
        {
            if (!m_PlayDeathAudio)
                m_PlayDeathAudio = FindObjectOfType(typeof(PlayDeathAudio)) as PlayDeathAudio;

            return m_PlayDeathAudio;
        }
    }

    /// <summary>
    /// Records volume as the level End returns to and sets the mixer to volume minus
    /// DecibelsReduced: 0 and 20 give -20 dB. DecibelsReduced is set only by
    /// PlayWithoutDeath(float), so before that call the mixer is set to volume unchanged.
    /// </summary>
    public void SetMasterVolumeToRestore(float volume)
    {
        m_StartingVal = volume;
        ReducedVolume = volume - DecibelsReduced;
        GameManagerScript.Instant.Mixer.SetFloat("MasterVol", ReducedVolume);
    }

    public float Speed = 1;
    /// <summary>
    /// -999 means no starting level has been recorded yet; the start calls check it before
    /// restoring.
    /// </summary>
    float m_StartingVal = -999;

    //Sound to play when player die
    public SimpleAudioEvent MyAudioEvent;
    //Volume when player die 
    public float NoSoundVolume;

    AudioSource m_AudioSource;
    bool m_Started;
    float ReducedVolume;
    float DecibelsReduced;

    void Start()
    {

        m_PlayDeathAudio = gameObject.GetComponent<PlayDeathAudio>();
        m_AudioSource = GetComponent<AudioSource>();
    }

    public void Play()
    {

        StopAllCoroutines();

        // Restoring first makes the coroutine read the original level instead of a half-faded one,
        // so repeated calls do not lower the level again and again.
        if (m_StartingVal != -999)
            GameManagerScript.Instant.Mixer.SetFloat("MasterVol", m_StartingVal);

        m_Started = true;
        StartCoroutine(DeathStartCR());
    }

    public void PlayWithoutDeath()
    {
        StopAllCoroutines();

        if (m_StartingVal != -999)
            GameManagerScript.Instant.Mixer.SetFloat("MasterVol", m_StartingVal);

        m_Started = true;
        StartCoroutine(DeathStartCRNoDeathAudio());
    }

    public void PlayWithoutDeath(float decibelsToReduce)
    {
        StopAllCoroutines();

        if (m_StartingVal != -999)
            GameManagerScript.Instant.Mixer.SetFloat("MasterVol", m_StartingVal);

        m_Started = true;

        Debug.Log("Reducing audio volume " + decibelsToReduce + " decibels.");
        DecibelsReduced = decibelsToReduce;

        StartCoroutine(DeathStartCRNoDeathAudio(decibelsToReduce));
    }

    public void End()
    {
        if (m_Started)
        {
            StopAllCoroutines();
            StartCoroutine(DeathEndCR());
        }
    }

    IEnumerator DeathStartCR()
    {
        
        //AudioMixer value "MasterVol"
        GameManagerScript.Instant.Mixer.GetFloat("MasterVol", out m_StartingVal);
        float i = m_StartingVal;

        //Play Death Audio
        MyAudioEvent.Play(m_AudioSource);

        //Fade to NoSoundVolume
        do
        {
            // Speed is in decibels per second of real time: Speed 20 goes from 0 to -80 in 4
            // seconds. The do-while always takes at least one step.
            i -= Speed * Time.unscaledDeltaTime;

            GameManagerScript.Instant.Mixer.SetFloat("MasterVol", i);
            yield return null;
        } while (i > NoSoundVolume);

        // The last step may go past the target, so the exact value is set.
        GameManagerScript.Instant.Mixer.SetFloat("MasterVol", NoSoundVolume);
    }

    IEnumerator DeathStartCRNoDeathAudio()
    {

        //AudioMixer value "MasterVol"
        GameManagerScript.Instant.Mixer.GetFloat("MasterVol", out m_StartingVal);
        float i = m_StartingVal;

        //Fade to NoSoundVolume
        do
        {
            i -= Speed * Time.unscaledDeltaTime;

            GameManagerScript.Instant.Mixer.SetFloat("MasterVol", i);
            yield return null;
        } while (i > NoSoundVolume);

        GameManagerScript.Instant.Mixer.SetFloat("MasterVol", NoSoundVolume);
    }

    IEnumerator DeathStartCRNoDeathAudio(float decibelsToReduce)
    {

        //Audio mixer value "MasterVol".
        GameManagerScript.Instant.Mixer.GetFloat("MasterVol", out m_StartingVal);

        // With a start of -5 dB and 10 dB to reduce, the target is -15 dB.
        float reducedVolume = m_StartingVal - decibelsToReduce;

        Debug.Log("Initial volume: " + m_StartingVal);
        Debug.Log("Target volume: " + reducedVolume);


        ReducedVolume = reducedVolume;

        float i = m_StartingVal;

        //Fade mixer group audio (allow pause music)
        do
        {
            i -= Speed * Time.unscaledDeltaTime;

            GameManagerScript.Instant.Mixer.SetFloat("MasterVol", i);
            yield return null;
        } while (i > reducedVolume);

        GameManagerScript.Instant.Mixer.SetFloat("MasterVol", reducedVolume);

        ReducedVolume = reducedVolume;

    }

    IEnumerator DeathEndCR()
    {
        float i;
        GameManagerScript.Instant.Mixer.GetFloat("MasterVol", out i);

        // If the current value is already at or above the starting level, the loop is skipped and
        // only the final set runs.
        while (i < m_StartingVal)
        {
            i += Speed * Time.unscaledDeltaTime;

            GameManagerScript.Instant.Mixer.SetFloat("MasterVol", i < m_StartingVal ? i : m_StartingVal);

            yield return null;
        }


        GameManagerScript.Instant.Mixer.SetFloat("MasterVol", m_StartingVal);
        // Clearing the flag makes End do nothing until the next start call.
        m_Started = false;

        ReducedVolume = 0;
    }

}
