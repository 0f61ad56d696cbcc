/*
 * Runs an NPC that appears at a random spawn point and flees out of view, under its own camera,
 * whenever the main camera sees it. Update rotates random voice clips and recomputes ViewPosition
 * every frame, and EscapeCR reads that value to tell when the NPC has left the screen. After the
 * third sighting it moves to FinalPosition and fires OnLastMeet instead of respawning. Player
 * input stays disabled from a sighting until 1.5 s after the escape.
 */
#region NameSpace

using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

#endregion

public class Monoko_Escape : MonoBehaviour
{
	#region Properties

	public Transform Target;
	public SpawnPosition[] MySpawnPosition;
	public Animator MyAnimator;
	private Vector3 m_TargetDir;
	public float Speed = 2.6f;
	public float RotationSpeed = 3;
	private int m_CurrentSpawnedPosistion;
	public Camera MyCamera;
	public CameraBehaviour MonokoCam;
	public Vector3 ViewPosition;
	bool Run;
	int m_MeetCounter;
	public int MeetTimes = 3;
	public Transform FinalPosition;
	public UnityEvent OnLastMeet;
	public AudioSource MyAudioSource;
	public AudioClip[] AudioClips;
	private int m_CurrentPlayedAudio;
	private List<int> m_RandArray = new List<int>();
	#endregion

	#region Methods

	public  void Start()
	{
		Spawn();
	}

	public void Update()
	{
		if (!MyAudioSource.isPlaying)
		{
			// The candidates exclude the last clip, so the same clip never plays twice in a row.
			// With three clips and a last index of 1, the pick is between 0 and 2.
			m_RandArray.Clear();
			for (int a = 0; a < AudioClips.Length; a++)
			{
				if (a != m_CurrentPlayedAudio)
					m_RandArray.Add(a);
			}

			int randomClip = UnityEngine.Random.Range(0, m_RandArray.Count);
			m_CurrentPlayedAudio = m_RandArray[randomClip];
			MyAudioSource.clip = AudioClips[m_CurrentPlayedAudio];
			MyAudioSource.Play();
		}

		ViewPosition = MyCamera.WorldToViewportPoint(transform.position);

		if (m_MeetCounter == 3)
			return;

		// A sighting needs the NPC in front of the camera and inside the middle 80% of the
		// viewport. Run blocks new sightings while an escape is running.
		if (ViewPosition.z <= 0f || ViewPosition.x < 0.1f || ViewPosition.y < 0.1f || ViewPosition.x > 0.9f || ViewPosition.y > 0.9f)
			return;

		if (!Run)
        {
			Run = true;
			m_MeetCounter++;
			Escape();
		}
	}

	public void Spawn()
    {
		m_RandArray.Clear();
		for (int a = 0; a < MySpawnPosition.Length; a++)
		{
			if (a != m_CurrentSpawnedPosistion)
				m_RandArray.Add(a);
		}

		int randomPos = UnityEngine.Random.Range(0, m_RandArray.Count);

		m_CurrentSpawnedPosistion = m_RandArray[randomPos];
		Debug.Log("CurrentPosition :" + m_CurrentSpawnedPosistion);
		this.transform.position = MySpawnPosition[m_CurrentSpawnedPosistion].transform.position;
    }

	public void Escape()
    {
		StartCoroutine(EscapeCR());
	}

	IEnumerator EscapeCR()
    {
		MonokoCam.gameObject.SetActive(true);
		m_TargetDir = Target.position - transform.position;
		m_TargetDir.y = transform.position.y;
		float angleA = Vector3.Angle(m_TargetDir, MySpawnPosition[m_CurrentSpawnedPosistion].DirectionA);
		float angleB = Vector3.Angle(m_TargetDir, MySpawnPosition[m_CurrentSpawnedPosistion].DirectionB);

		Vector3 finalDirection;

		// The direction with the larger angle to the target wins, so the NPC flees away from it.
		// With A at 30 degrees and B at 150 degrees, it takes B.
		if (angleA > angleB)
		{
			finalDirection = MySpawnPosition[m_CurrentSpawnedPosistion].DirectionA;
		}
		else
		{
			finalDirection = MySpawnPosition[m_CurrentSpawnedPosistion].DirectionB;
		}

		float timer = Time.time;

		while (Time.time - timer <= 1f)
		{
			InputManager.DeactiveInputs = true;
			MonokoCam.MyTarget = MySpawnPosition[m_CurrentSpawnedPosistion].transform;
			yield return null;
		}

		MyAnimator.SetBool("Run", true);
		// The loop ends once the NPC is more than 10% outside the viewport on either axis, using
		// the value Update recomputes each frame.
		while (ViewPosition.x >= -0.1f && ViewPosition.y >= -0.1f && ViewPosition.x <= 1.1f && ViewPosition.y <= 1.1f)
		{
			InputManager.DeactiveInputs = true;
			transform.position += finalDirection * Time.deltaTime * Speed;


			// RotateTowards turns the facing toward the flight direction by at most RotationSpeed
			// radians per second. Only the yaw is applied.
			float step = RotationSpeed * Time.deltaTime;
			Vector3 newDir = Vector3.RotateTowards(transform.forward, (transform.position + finalDirection) - transform.position, step, 0.0F);
			newDir.y = transform.localPosition.y;
			transform.eulerAngles = new Vector3(transform.rotation.eulerAngles.x,
				Quaternion.LookRotation(newDir).eulerAngles.y,
				transform.rotation.eulerAngles.z);
			yield return null;
		}
		Run = false;
		MyAnimator.SetBool("Run", false);
		MonokoCam.gameObject.SetActive(false);

		if (m_MeetCounter == 3)
		{
			transform.position = FinalPosition.position;
			transform.rotation = FinalPosition.rotation;

			OnLastMeet.Invoke();
		}
		else
			Spawn();

		timer = Time.time;

		while (Time.time - timer <= 1.5f)
		{
			InputManager.DeactiveInputs = true;
			yield return null;
		}

		InputManager.DeactiveInputs = false;
		yield return null;
	}

	#endregion
}
