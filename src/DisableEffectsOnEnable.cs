/*
 * While enabled, it keeps player effects switched off by setting InputManager.DeactivateEffects
 * and blocking reactivation. OnDisable clears both flags.
 */
using UnityEngine;

public class DisableEffectsOnEnable : MonoBehaviour
{
	void OnEnable ()
	{
		InputManager.AllowReactivatingEffects = false;
		InputManager.DeactivateEffects = true;

	}

	void OnUpdate()
	{
		if (InputManager.DeactivateEffects == true)
		{
			InputManager.AllowReactivatingEffects = false;
			InputManager.DeactivateEffects = true;
		}
	}

	void OnDisable()
	{
		InputManager.AllowReactivatingEffects = true;
		InputManager.DeactivateEffects = false;
	}
    
}
