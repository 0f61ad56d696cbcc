/*
 * Plays a drop clip when the object hits something tagged Ground, then ignores further ground hits
 * for DelayAfterPlay seconds. OnColEnter is the lock: PlaySound sets it before playing and clears
 * it after the wait.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class EyeCubeAudios : MonoBehaviour {

    AudioSource m_AudioSource;
    public AudioClip DropAudio;
    bool OnColEnter;
    public float DelayAfterPlay = 8.0f;

    WaitForSeconds m_Seconds;

    // Use this for initialization
    void Start ()
    {
        m_AudioSource = GetComponent<AudioSource>();
        // Built once and reused, so DelayAfterPlay changes made after Start have no effect.
        m_Seconds = new WaitForSeconds(DelayAfterPlay);


    }
	
	void OnCollisionEnter (Collision collision)
    {
        if (!isActiveAndEnabled)
            return;

        if (collision.gameObject.tag != "Ground")
            return;


        if (OnColEnter)
            return;
      

        m_AudioSource.clip = DropAudio;
        StartCoroutine(PlaySound());
	}

    IEnumerator PlaySound()
    {
        OnColEnter = true;
        m_AudioSource.Play();
        
        yield return m_Seconds;
        OnColEnter = false;
        yield return null;
    }
}
