/*
 * Drives a NavMesh chaser with three holds. While the player's mask item is active, it freezes and
 * loops its scream. While the player is dead, it halts and restarts its timer. For 3.2 s after
 * Start or after a death, it is warped back to StartingPosition every frame. After that it runs
 * toward Target.
 */
#region NameSpace

using Cinemachine;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Events;

#endregion

public class Monoko_Chase : MonoBehaviour
{
	#region Properties

	public Transform StartingPosition;
	public Transform Target;
	public NavMeshAgent MyNavMeshAgent;
	public Animator MyAnimator;
	float m_Timer;

	public AudioSource Scream;
	public AudioSource Voice;


	#endregion

	#region Methods

	private void Start()
	{
		m_Timer = Time.time;
		Scream.Play();
	}
	private void Update()
	{
		if(PlayerBehaviour.PlayerBehaviourInstance.MaskItem.activeSelf)
		{
			if (MyAnimator.GetBool("Run"))
            {
				Voice.Stop();
				Scream.loop = true;
				Scream.Play();

				MyAnimator.SetBool("Run", false);
				MyAnimator.SetBool("Uboa", true);
			}
			MyNavMeshAgent.SetDestination(transform.position);
			return;
		}

		Scream.loop = false;
		MyAnimator.SetBool("Uboa", false);

		if (PlayerBehaviour.PlayerBehaviourInstance.MyHealth.Dead)
        {
			if (MyAnimator.GetBool("Run"))
			{
				Voice.Stop();
				Scream.Play();
				MyAnimator.SetBool("Run", false);
			}
			MyNavMeshAgent.SetDestination(transform.position);
			m_Timer = Time.time;

			return;
		}

		// Resetting m_Timer during death gives the same 3.2 s hold at the start point once the
		// player is alive again.
		if (Time.time - m_Timer < 3.2f)
        {
			MyAnimator.SetBool("Run", false);
			MyNavMeshAgent.SetDestination(StartingPosition.position);
			MyNavMeshAgent.Warp(StartingPosition.position);

			return;
		}

		if (!MyAnimator.GetBool("Run"))
        {
			Voice.Play();
			MyAnimator.SetBool("Run", true);
        }

		MyNavMeshAgent.SetDestination(Target.position);
	}

    #endregion
}
