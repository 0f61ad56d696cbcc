/*
 * Tracks every enabled instance in a shared static list, so PlayerInput's DisableRun is cleared
 * only when the last enabled instance disables.
 */
using UnityEngine;
using System.Collections.Generic;
public class DisableRun : MonoBehaviour {
	protected static List<DisableRun> disablers;

	public static void ClearList()
	{
		if (disablers != null)
		{
			disablers.Clear();
		}
	}

	void OnEnable()
	{
		if(disablers == null)
		{
			disablers = new List<DisableRun>();
		}

		// The instance is added before the null check, so the count stays right even when no
		// PlayerInput exists yet.
		disablers.Add(this);

		if (PlayerInput.Instance == null)
		{
			return;
		}
		PlayerInput.Instance.DisableRun = true;
	}

	void OnDisable()
	{
		disablers.Remove(this);
		if (PlayerInput.Instance == null)
		{
			return;
		}
		if (disablers.Count == 0)
		{
			PlayerInput.Instance.DisableRun = false;
		}
	}
}
