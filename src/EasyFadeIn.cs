/*
 * Raises volume by deltaTime/(seconds+1) per physics step, so with the default 10, volume goes
 * from 0 to 1 in about 11 seconds; the component then removes itself.
 */
using UnityEngine;

[AddComponentMenu("Utilities/AudioFadeIn")]
[RequireComponent(typeof(AudioSource))]
public class EasyFadeIn : MonoBehaviour
{

    AudioSource m_AudioSource;

    [SerializeField]
    int m_ApproxSecondsToFade = 10;

    [SerializeField]
    float m_FinalVolume = 1f;

    void Start()
    {
        m_AudioSource = GetComponent<AudioSource>();
    }

    void FixedUpdate()
    {
        if (m_AudioSource.volume < m_FinalVolume)
        {
            m_AudioSource.volume += Time.deltaTime / (m_ApproxSecondsToFade + 1);
        }
        else
        {
            Destroy(this);
        }
    }
}
