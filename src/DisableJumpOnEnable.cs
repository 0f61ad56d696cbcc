/*
 * Holds PlayerInput's DisableJump true while this object is enabled and clears it on disable,
 * doing nothing when there is no instance.
 */
using UnityEngine;

public class DisableJumpOnEnable : MonoBehaviour {

	void OnEnable()
	{
		if (PlayerInput.Instance == null)
		{
			return;
		}
		PlayerInput.Instance.DisableJump = true;
	}

	void OnDisable()
	{
		if (PlayerInput.Instance == null)
		{
			return;
		}
		PlayerInput.Instance.DisableJump = false;
	}
}
