/*
 * Controls a blob that the player pushes until a trigger makes it fall. OnTriggerEnter starts the
 * push by taking over player input, and OnTriggerStay keeps the push animation going. PlayAnimatio
 * with FallingFace ends push handling. Ground contact sets m_RollingSound, which RollingSound
 * polls to fade its loop in and out. Each enable puts the blob back at its start and grows it from
 * zero scale.
 */
using UnityEngine;
using System.Collections;
using Cinemachine;

public class Painblob : MonoBehaviour
{
	public AudioSource[] MyAudios;

	Animator m_Animator;

	Animator m_PusherAnim;

	Rigidbody m_Rigidbody;

	public CinemachineVirtualCamera PainblolbVirtualCamera;

	bool m_Falling;

	Vector3 m_StartingPosition;

	bool m_OnStart = true;

	public float AppearSpeed = 1f;
	public AnimationCurve AppearCurve;

	bool m_RollingSound;

	public float PlayerMaxYOffset = 0.5f;
	void Start()
	{
		m_Animator = GetComponent<Animator>();
		m_Rigidbody = GetComponent<Rigidbody>();

		m_StartingPosition = transform.position;
	}

	public void SetClothActive()
    {
		// StopMoving pins the player's parent in place for 0.5 s of unscaled time, so it runs even
		// when the time scale is zero.
		StartCoroutine(StopMoving());
		m_PusherAnim.SetBool("Push", false);
		InputManager.DeactiveInputs = true;
		InputManager.ResetInputs();
	}

	IEnumerator StopMoving()
    {
		Vector3 m_PusherStartingPosition = m_PusherAnim.transform.parent.position;

		float timer = Time.unscaledTime;

		while(Time.unscaledTime - timer < 0.5f)
        {
			m_PusherAnim.transform.parent.position = m_PusherStartingPosition;
			yield return null;
        }

		yield return null;
	}

	public void PlayAnimatio(string m_StateName)
	{
		m_Animator.Play(m_StateName);

		// Setting m_Falling makes both trigger callbacks skip player and knife handling from now
		// on.
		if (m_StateName == "FallingFace")
		{
			m_Falling = true;

			m_PusherAnim.SetBool("Push", false);
		}
	}

	private void OnTriggerEnter(Collider other)
	{
		if (!m_Falling)
		{
			if (other.tag == "Player")
			{
				// A push starts only when the player is grounded, below the blob's top offset, and
				// turned to a yaw of at least 250 degrees, which selects one facing side.
				if (!PlayerBehaviour.PlayerBehaviourInstance.MyController.collisions.below)
					return;

				if (PlayerBehaviour.PlayerBehaviourInstance.Anim.transform.position.y >= transform.position.y + PlayerMaxYOffset)
					return;


				if (PlayerBehaviour.PlayerBehaviourInstance.Anim.transform.eulerAngles.y < 250f)
					return;
				// Inputs are disabled further down, so the sound and the event unlock run only for
				// a contact that begins while inputs are active.
				if (!InputManager.DeactiveInputs)
				{
					StartCoroutine(PlaySound("sfx_painblob3", 0.3f, 10));

					GameManagerScript.Instant.UnlockEvent(DreamUnlockables.SchoolEvent.SCHOOL_BREAK_WINDOW, true);
				}

				m_PusherAnim = other.transform.GetChild(0).GetComponent<Animator>();
				other.GetComponent<UboaMaskController>().MaskIsOn = false;

				// Vector3.left / 2.5 adds a velocity change of 0.4 units per second toward
				// negative X, in the same direction as the -0.3 input forced on the player.
				m_Rigidbody.AddForce(Vector3.left / 2.5f, ForceMode.VelocityChange);
				m_Animator.Play("PushingFace");
				m_PusherAnim.SetBool("Push", true);

				InputManager.DeactiveInputs = true;
				PlayerInput.Instance.ForceInput = true;
				PlayerInput.Instance.forcedInput = -0.3f;
				InputManager.LeftX = -0.3f;
			}

			if (other.name == "Knife")
			{
				PlaySound("sfx_painblob1");
				m_Animator.Play("HitFace");
			}
		}

		if (other.tag == "Ground")
		{
			m_RollingSound = true;

			if (!IsPlayingSound("sfx_PainBlobrollingLOOP"))
			{
				StartCoroutine(RollingSound("sfx_PainBlobrollingLOOP", 0.05f));
			}
		}
	}

	private void OnTriggerExit(Collider other)
	{
		if (other.tag == "Ground")
		{
			m_RollingSound = false;
		}
	}

	private void OnTriggerStay(Collider other)
	{
		if (!m_Falling)
		{
			if (other.tag == "Player")
			{
				if (m_PusherAnim != null)
				{
					m_PusherAnim.SetFloat("isPushing", 0.25f);
				}
			}
		}

		if (other.tag == "Ground")
		{
			m_RollingSound = true;
		}
	}

	private void OnDisable()
	{
		this.Invoke("EnableInputs", 1);
	}

	private void OnEnable()
	{
		// On the first enable OnEnable runs before Start, so components and the start position are
		// cached here. Later enables return the blob to that position.
		if (m_OnStart)
		{
			m_Animator = GetComponent<Animator>();
			m_Rigidbody = GetComponent<Rigidbody>();

			m_StartingPosition = transform.position;

			m_OnStart = false;
		}
		else
		{
			transform.position = m_StartingPosition;
		}

		transform.eulerAngles = new Vector3(0, 180, 0);
		m_Rigidbody.velocity = new Vector3(0, 0, 0);
		m_Rigidbody.angularVelocity = new Vector3(0, 0, 0);

		StartCoroutine(ScaleOverTimer());


		m_Falling = false;
	}

	public void EnableInputs()
	{
		InputManager.DeactiveInputs = false;
	}

	public void PlaySound(string SoundName)
	{
		// Sounds are found by clip name, and the first match in MyAudios is used.
		AudioSource s = System.Array.Find(MyAudios, sound => sound.clip.name == SoundName);
		if (s == null)
		{
			Debug.Log("Sound " + SoundName + " not found!");
			return;
		}

		s.Play();
	}

	IEnumerator PlaySound(string m_SoundName, float m_Delay, float m_FadeSpeed)
	{
		AudioSource s = System.Array.Find(MyAudios, sound => sound.clip.name == m_SoundName);
		if (s == null)
		{
			Debug.Log("Sound " + m_SoundName + " not found!");
			yield break;
		}


		float m_StartingVolume = s.volume;

		// Fades from 0 up to the source's own volume at m_FadeSpeed per second; for example,
		// volume 1 at speed 10 takes 0.1 s.
		yield return new WaitForSeconds(m_Delay);

		s.volume = 0;
		s.Play();

		while (s.volume < m_StartingVolume)
		{
			s.volume += m_FadeSpeed * Time.deltaTime;
			yield return null;
		}

		s.volume = m_StartingVolume;

		yield return null;
	}

	public bool IsPlayingSound(string SoundName)
	{
		AudioSource s = System.Array.Find(MyAudios, sound => sound.clip.name == SoundName);
		if (s == null)
		{
			Debug.Log("Sound " + SoundName + " not found!");
			return false;
		}

		return s.isPlaying;
	}

	public void StopSound(string SoundName)
	{
		AudioSource s = System.Array.Find(MyAudios, sound => sound.clip.name == SoundName);
		if (s == null)
		{
			Debug.Log("Sound " + SoundName + " not found!");
			return;
		}

		s.Stop();
	}

	IEnumerator StopSound(string m_SoundName, float m_FadeSpeed)
	{
		AudioSource s = System.Array.Find(MyAudios, sound => sound.clip.name == m_SoundName);
		if (s == null)
		{
			Debug.Log("Sound " + m_SoundName + " not found!");
			yield break;
		}

		float m_StartingVolume = s.volume;

		while (s.volume > 0)
		{
			s.volume -= m_FadeSpeed * Time.deltaTime;
			yield return null;
		}

		Debug.Log("Stop rolling loop!");
		s.Stop();
		// Restoring the volume after the stop lets the next fade-in aim at the original level.
		s.volume = m_StartingVolume;
	}

	IEnumerator RollingSound(string SoundName, float delay)
	{
		WaitForSeconds m_WaitTime = new WaitForSeconds(delay);
		AudioSource s = System.Array.Find(MyAudios, sound => sound.clip.name == SoundName);

		if (s == null)
		{
			Debug.Log("Sound " + SoundName + " not found!");
			yield break;
		}

		Debug.Log("Play rolling loop!");

		PlaySound("sfx_EyeballDrop");
		yield return PlaySound(SoundName, 0.05f, 1);

		// Polls every delay seconds. Once ground contact has ended, it fades the loop out at 5 per
		// second and stops it.
		while (IsPlayingSound(SoundName))
		{
			if (!m_RollingSound)
			{
				yield return StopSound(SoundName, 5);
			}
			yield return m_WaitTime;
		}
	}

	IEnumerator ScaleOverTimer()
    {
		float t = 0;
		transform.localScale = Vector3.zero;

		Debug.Log("StartPainblob");

		// The loop ends only when the curve value reaches 1, so AppearCurve must reach at least 1
		// as t grows by AppearSpeed per second.
		while (transform.localScale.x < 1)
		{
			transform.localScale = Vector3.one * AppearCurve.Evaluate(t);
			Debug.Log("StartPainblob" + AppearCurve.Evaluate(t));

			t += AppearSpeed * Time.deltaTime;
			yield return null;
		}

		yield return null;
	}
}
