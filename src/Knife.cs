/*
 * Drives a knife hitbox. Touching an Obstacle disables the collider after 0.1 s, and Update
 * re-enables it once KnifeAnimationTime has passed while knife input is held. A hit on a
 * CanBeStabbed collider plays alternating stab sounds, limited to one per TimeBeforeNextSound, and
 * spawns a blood particle at the closest bounds point.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Knife : MonoBehaviour
{
    public AudioClip StabSound1;
    public AudioClip StabSound2;
    public AudioSource handAudioSource;
    public GameObject BloodParticle;
    /// <summary>
    /// An even count plays StabSound1 and an odd count plays StabSound2.
    /// </summary>
    int audioToPlayCounter;

    BoxCollider m_Collider;
    /// <summary>
    /// The Time.time at which DisableKnife ran; Update measures KnifeAnimationTime from it.
    /// </summary>
    float m_DelataTime;

    public float KnifeAnimationTime = 0.3f;
    public float TimeBeforeNextSound = 0.3f;
    bool knifeSoundReady = true;

    void Awake()
    {
        m_Collider = GetComponent<BoxCollider>();
    }

	void Update()
	{
		if (m_Collider.enabled == false && Time.time - m_DelataTime > KnifeAnimationTime && InputManager.Knife)
		{
			m_Collider.enabled = true;
		}
	}

	void OnEnable()
	{
		m_Collider.enabled = true;

        knifeSoundReady = true;
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Obstacle")
        {
            Debug.Log(other.name);
            Invoke("DisableKnife", 0.1f);
        }

        if (other.tag == "CanBeStabbed" && knifeSoundReady && handAudioSource != null)
        {
            handAudioSource.clip = audioToPlayCounter++ % 2 == 0 ? StabSound1 : StabSound2;
            handAudioSource.Play();
            knifeSoundReady = false;
            StartCoroutine(KnifeSoundTimer());
            Instantiate(BloodParticle, other.gameObject.GetComponent<Collider>().ClosestPointOnBounds(transform.position), transform.rotation);
        }
    }

    IEnumerator KnifeSoundTimer()
    {
        yield return new WaitForSeconds(TimeBeforeNextSound);
        knifeSoundReady = true;
    }

    public void DisableKnife()
    {
        m_Collider.enabled = false;
        m_DelataTime = Time.time;
    }
}
