/*
 * On the first Update, it starts one coroutine that waits EnableDelay seconds in real or scaled
 * time, then waits WaitAdditionalFrames more frames, invokes MyUnityEvent and disables the
 * component.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections;

public class OnUpdateUnityEvent : MonoBehaviour 
{
	public UnityEvent MyUnityEvent;
	public float EnableDelay;

    public bool UseRealTime = true;
    public int WaitAdditionalFrames = 1;

	bool CoroutineAlreadyStarted;

	void Update()
	{
		// The flag stops later frames from starting a second coroutine while the first one is
		// still waiting.
		if(CoroutineAlreadyStarted == false)
		{
			CoroutineAlreadyStarted = true;
			StartCoroutine(InvokeWithDelay(MyUnityEvent, EnableDelay));	
		}
	}

	IEnumerator InvokeWithDelay(UnityEvent eventToInvoke, float delay)
	{
        if (UseRealTime)
            yield return new WaitForSecondsRealtime(delay);
        else
            yield return new WaitForSeconds(delay);

        int framesWaited = 0;
        while (framesWaited < WaitAdditionalFrames)
        {
            framesWaited++;
            yield return null;
        }

		eventToInvoke.Invoke ();
		// Since the flag stays set, enabling the component again does not fire the event a second
		// time.
		enabled = false;
	}
}
