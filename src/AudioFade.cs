/*
 * Fades an AudioSource's volume with coroutines and treats the volume read in Start as the normal
 * level. AudioFadeIn restarts playback from silence and rises to that level. AudioFadeOut falls to
 * zero and then stops playback. Both stop any running fade first. AudioFadeToMax raises volume to
 * 1 while lowering spatial blend, and AudioFadeBackFromMax undoes that back to the normal level.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;

[RequireComponent (typeof (AudioSource))]
public class AudioFade : MonoBehaviour {

    AudioSource m_AudioSource;
    float m_StartingVolume;

    void Start()
    {
        m_AudioSource = GetComponent<AudioSource>();
        m_StartingVolume = m_AudioSource.volume;
    }

    public void AudioFadeIn(float speed = 1.0f)
    {
        StopAllCoroutines();
        StartCoroutine(AudioFadeInCR(speed));
    }

    public void AudioFadeOut(float speed = 1.0f)
    {
        StopAllCoroutines();
        StartCoroutine(AudioFadeOutCR(speed));
    }

    /// <summary>
    /// Unlike the fade in and fade out calls, this does not stop running coroutines first, so it
    /// can run alongside another fade on the same source.
    /// </summary>
    public void AudioFadeToMax(float speed = 1.0f)
    {
        StartCoroutine(AudioFadeToMaxCR(speed));
    }

    public void AudioFadeBackFromMax(float speed = 1.0f)
    {
        StartCoroutine(AudioFadeBackFromMaxCR(speed));
    }

    IEnumerator AudioFadeInCR(float speed = 1.0f)
    {
        m_AudioSource.volume = 0;
        m_AudioSource.Play();

        while (m_AudioSource.volume < m_StartingVolume)
        {
            // Speed is in volume units per second, so speed 1 with a normal level of 0.5 gets
            // there in about half a second; the clamp below keeps the last step from overshooting.
            m_AudioSource.volume += Time.deltaTime * speed;
            if (m_AudioSource.volume >= m_StartingVolume)
            {
                m_AudioSource.volume = m_StartingVolume;
            }

            yield return null;
        }
    }

    IEnumerator AudioFadeOutCR(float speed = 1.0f)
    {
        while (m_AudioSource.volume > 0)
        {
            m_AudioSource.volume -= Time.deltaTime * speed;
            if (m_AudioSource.volume <= 0)
            {
                m_AudioSource.volume = 0;
            }

            yield return null;
        }

        m_AudioSource.Stop();
    }

    IEnumerator AudioFadeToMaxCR(float speed = 1.0f)
    {
        while (m_AudioSource.volume < 1)
        {
            m_AudioSource.volume += Time.deltaTime * speed;
            if (m_AudioSource.volume >= 1)
            {
                m_AudioSource.volume = 1;
            }
            m_AudioSource.spatialBlend -= Time.deltaTime * speed;
            yield return null;
        }
    }

    IEnumerator AudioFadeBackFromMaxCR(float speed = 1.0f)
    {
        while (m_AudioSource.volume > m_StartingVolume)
        {
            m_AudioSource.volume -= Time.deltaTime * speed;
            m_AudioSource.spatialBlend += Time.deltaTime * speed;
            if (m_AudioSource.volume <= 0)
            {
                m_AudioSource.volume = 0;
                m_AudioSource.spatialBlend = 1;
            }

            yield return null;
        }

        // The last step can land below the normal level, so the volume is set to it exactly.
        m_AudioSource.volume = m_StartingVolume;
    }

}
