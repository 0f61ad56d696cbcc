/*
 * When a collider whose GameObject name equals AgentName enters the trigger, assigns MyAudioClip
 * to the source and plays it. Other names are only logged. While a play is in progress,
 * m_OnColEnter blocks new plays for DelayAfterPlay seconds.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

[RequireComponent(typeof(AudioSource))]
public class PlayAudioTrigger : MonoBehaviour {

    public string AgentName;
    public AudioClip MyAudioClip;

    [Tooltip("Only OnCollisionEnter avviable!")]
    public Execution MyExecution;

    public float DelayAfterPlay = 1;

    AudioSource m_AudioSource;
    bool m_OnColEnter;
    WaitForSeconds m_Seconds;

    // Use this for initialization
    void Start ()
    {
        m_AudioSource = GetComponent<AudioSource>();

        // The wait is built once here, so changes to DelayAfterPlay after Start have no effect.
        m_Seconds = new WaitForSeconds(DelayAfterPlay);
    }

    void OnTriggerEnter(Collider other)
    {

        if (other.name != AgentName)
        {
            Debug.Log(other.name);
            return;
        }

        if (m_OnColEnter)
            return;

        StartCoroutine(PlaySound());
    }

    IEnumerator PlaySound()
    {
        m_OnColEnter = true;

        m_AudioSource.clip = MyAudioClip;

        Debug.Log("play");
        m_AudioSource.Play();

        yield return m_Seconds;

        m_OnColEnter = false;
    }
}
