/*
 * Each time the object is enabled, it invokes one event after a delay; on disable, it invokes
 * another event at once.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections;

public class OnEnableUnityEvent : MonoBehaviour 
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
		// A realtime wait ignores Time.timeScale, so the delay still runs out while the game is
		// paused.
		yield return new WaitForSecondsRealtime(delay);
		eventToInvoke.Invoke();
	}
}
