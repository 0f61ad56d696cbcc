/*
 * Invokes OnAnyInput on every frame in which InputManager.Any is true.
 */
using UnityEngine;
using UnityEngine.Events;

public class OnAnyInputUnityEvent : MonoBehaviour 
{
	public UnityEvent OnAnyInput;

	void Update()
	{
		if(InputManager.Any == true)
			OnAnyInput.Invoke();
	}
}
