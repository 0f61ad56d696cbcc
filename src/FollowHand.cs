/*
 * Copies target's position onto this object in FixedUpdate, Update and LateUpdate.
 */
using UnityEngine;

public class FollowHand : MonoBehaviour
{
	public Transform target;

	void FixedUpdate()
	{
		transform.position = target.position;
	}

	void Update()
	{
		transform.position = target.position;
	}

	void LateUpdate()
	{
		transform.position = target.position;
	}

}
