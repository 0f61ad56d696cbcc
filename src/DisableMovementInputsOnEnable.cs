/*
 * Sets InputManager.DisableMovements true while enabled, false on disable.
 */
using UnityEngine;
public class DisableMovementInputsOnEnable : MonoBehaviour {
	void OnEnable()
	{
		InputManager.DisableMovements = true;
	}

	void OnDisable()
	{
		InputManager.DisableMovements = false;
	}
}
