/*
 * Shifts the Cinemachine transposer's follow offset on x as the player moves sideways from where
 * it stood when this was enabled, scaled down by Rotation.
 */
using Cinemachine;
using UnityEngine;

public class UpdateBodyTransporter : MonoBehaviour
{
	CinemachineVirtualCamera m_Cam;
	Vector3 m_StartingPos;
	Vector3 m_StartingOffset;
	Vector3 m_Transporter;
	CinemachineTransposer m_CinemachineTransposer;

	public float Rotation = 2.2f;

	void Start()
	{
		m_Cam = GetComponent<CinemachineVirtualCamera>();
		m_CinemachineTransposer = m_Cam.GetCinemachineComponent<CinemachineTransposer>();
		m_StartingOffset = m_CinemachineTransposer.m_FollowOffset;
	}

	void OnEnable()
	{
		m_StartingPos = PlayerBehaviour.PlayerBehaviourInstance.transform.position;
	}

	void Update()
	{
		// Example: starting offset x is 0 and the player moves from 0 to 4.4 with Rotation 2.2, so
		// the offset x becomes (0 - 4.4) / 2.2 = -2.
		m_CinemachineTransposer.m_FollowOffset.x = m_StartingOffset.x + (m_StartingPos.x - PlayerBehaviour.PlayerBehaviourInstance.transform.position.x) / Rotation;
	}
}
