/*
 * Forwards the configured event and the autoSave flag to the game manager's UnlockEvent whenever
 * Unlock is called.
 */
using UnityEngine;

public class EventUnlocker : MonoBehaviour {
	public bool autoSave = true;
	public DreamUnlockableEntry unlockableEvent = new DreamUnlockableEntry();

	public void Unlock() {
		GameManagerScript.Instant.UnlockEvent (unlockableEvent.GetEvent(), autoSave);
	}
}
