/*
 * Handles a three-hit sequence on a creature struck by the collider named TriggerName. Each
 * accepted hit advances the animator, both materials and the hit sound, and restarts the blood
 * particles. It then runs OSHit, a timed sprite flash with camera shake and the VHS effect. The
 * third hit enables the cutscene.
 */
#region NameSpace

using Cinemachine;
using System.Collections;
using UnityEngine;
using UnityEngine.Playables;

#endregion

public class OnsenSan : MonoBehaviour
{
	#region Properties

	public string TriggerName;
	public PlayableDirector Cutscene;
	public float DeleayBetwenHits = 1;
	public float HitLength = 1;
	int m_HitTime = -1;
	public AudioClip[] HitAudios;

	public SwitchMaterial Mat1;
	public SwitchMaterial Mat2;

	public GameObject BloodParticle;

	public VHSPostEffect MyVHSPostEffect;
	public SpriteRenderer MySprite;
	public CinemachineVirtualCamera MyVirtualCamera;
	CinemachineBasicMultiChannelPerlin m_Noise;
	float m_Timer;

	Animator m_Animator;
	AudioSource m_AudioSource;
	#endregion

	#region Methods

	private void Start()
	{
		m_Noise = MyVirtualCamera.GetCinemachineComponent<CinemachineBasicMultiChannelPerlin>();
		m_Animator = GetComponent<Animator>();
		m_AudioSource = GetComponent<AudioSource>();

		m_Timer = Time.time;
	}

	private void OnTriggerEnter(Collider other)
	{
		if (other.name != TriggerName)
			return;

		// m_HitTime starts at -1, so only indices 0 to 2 are used and HitAudios needs at least
		// three clips. Hits closer together than DeleayBetwenHits are ignored, and the first hit
		// is timed from Start.
		if (m_HitTime < 2 && Time.time - m_Timer > DeleayBetwenHits)
		{
			m_HitTime++;

			Debug.Log("Onsen san has been hitted!" + m_HitTime);
			// Stopping the running flash first keeps two OSHit loops from writing the sprite color
			// and camera noise at the same time.
			StopAllCoroutines();
			StartCoroutine(OSHit());

			m_Timer = Time.time;

			m_Animator.SetFloat("HitFloat", m_HitTime);
			m_Animator.Play("Hit");

			Mat1.SetNextMaterial();
			Mat2.SetNextMaterial();

			m_AudioSource.clip = HitAudios[m_HitTime];
			m_AudioSource.Play();

			// Switching the particle object off and on restarts its effect.
			BloodParticle.SetActive(false);
			BloodParticle.SetActive(true);

			// After the third hit, index 2, no further hits count, and the component is removed
			// once the hit effect has ended.
			if (m_HitTime >= 2)
			{
				Cutscene.enabled = true;
			}
		}
	}

	IEnumerator OSHit()
	{
		float timer = Time.time;

		Color color = MySprite.color;
		bool colorIn = true;
		MyVHSPostEffect.enabled = true;

		m_Noise.m_AmplitudeGain = 1;
		m_Noise.m_FrequencyGain = 1;

		while (Time.time - timer <= HitLength)
		{
			// Alpha rises at 5 per second to 1, then falls at 4 per second to 0. Starting from 0,
			// that is about 0.2 s up and 0.25 s down, well within the default 1 s HitLength.
			if (colorIn)
			{
				color.a += Time.deltaTime * 5;

				if (color.a >= 1)
				{
					colorIn = false;
				}
			}
			else
			{
				if(color.a > 0)
                {
					color.a -= Time.deltaTime * 4;

					if (color.a <= 0)
						color.a = 0;
				}
			}

			MySprite.color = color;

			yield return null;
		}
		
		m_Noise.m_AmplitudeGain = 0;
		m_Noise.m_FrequencyGain = 0;

		MyVHSPostEffect.enabled = false;

		if (m_HitTime >= 2)
			Destroy(this);
	}

	#endregion
}
