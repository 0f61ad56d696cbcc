/*
 * Sets CanvasManager's OtherPopupOpen flag while this component is enabled and clears it through
 * SetOtherPopupOpen(false) when disabled; any exception, such as a missing instance, is only
 * logged.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public class DisableMenusWhileEnabled : MonoBehaviour
{
	private void OnEnable()
	{
		try
		{
			CanvasManager.Instance.OtherPopupOpen = true;
		}
		catch(Exception)
		{
			Debug.LogError("Tried to disable menus but CanvasManager instance is null");
		}
	}

	private void OnDisable()
	{
		try
		{
			CanvasManager.Instance.SetOtherPopupOpen(false);
		}
		catch (Exception)
		{
			Debug.LogError("Tried to reenable menus but CanvasManager instance is null");
		}
	}
}
