/*
 * Does the same as the realtime version, but the enable delay is counted in scaled game time.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections;

public class OnEnableUnityEventScaledTime : MonoBehaviour 
{
	public UnityEvent MyOnEnableUnityEvent;
	public UnityEvent MyOnDisableUnityEvent;
	public float EnableDelay;

	void OnEnable ()
	{
		StartCoroutine(InvokeWithDelay(MyOnEnableUnityEvent, EnableDelay));
	}

	void OnDisable ()
	{
		MyOnDisableUnityEvent.Invoke();	
	}

	IEnumerator InvokeWithDelay(UnityEvent eventToInvoke, float delay)
	{
		// WaitForSeconds follows Time.timeScale, so while the timescale stays at 0, the enable
		// event does not fire.
		yield return new WaitForSeconds(delay);
		eventToInvoke.Invoke();
	}
}
