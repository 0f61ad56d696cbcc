/*
 * Runs a one-time room title intro when the game manager's flag is set, clearing the flag and
 * marking a popup open; otherwise the object deactivates itself. While the intro runs, the bed
 * collider is held disabled every frame until AllowBedCollider is called. AllowFadeOut arms a
 * fading press-button prompt. The next input then fires the exit event, ends the start handler's
 * loop, and clears the popup flag after 7 seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using FadeLibrary;
using TriggerSystem;

public class RoomIntro : MonoBehaviour 
{
	public GameObject RoomIntroContainer;
	public StartHandler startHandler;
	public FadeBetweenImageColor TitleFader;
	public EventTriggerSystem introTrigger;
	public GameObject pressButtonMessage;
	public Text PressButtonText;
	public EventTriggerSystem ev;
	public BoxCollider bedCollider;
	
	public BoxCollider introCollder;
	bool allowFadeOut = false;
	bool KeepDisablingBedTrigger = false;
	// Use this for initialization
	void Start () 
	{
		if (GameManagerScript.Instant.ShowTitleOnRoom) 
		{
			CanvasManager.Instance.OtherPopupOpen = true;
			// Cleared at once, so the intro only plays on the first entry after the flag is set.
			GameManagerScript.Instant.ShowTitleOnRoom = false;
			KeepDisablingBedTrigger = true;
			introCollder.enabled = true;
			this.introTrigger.ExecuteOnCall ();
		} 
		else 
		{
			this.gameObject.SetActive (false);
		}
	}

	public void AllowBedCollider()
	{
		this.KeepDisablingBedTrigger = false;
	}

	public void AllowFadeOut()
	{
		allowFadeOut = true;
		if (pressButtonMessage != null) 
		{
			pressButtonMessage.SetActive (true);
			StartCoroutine (FadeInPressPlay ());
		}
	}

	void Update()
	{
		if (this.allowFadeOut && InputManager.Any) 
		{
			// Reset before acting, so a single input triggers the exit sequence only once.
			this.allowFadeOut = false;
			if (pressButtonMessage != null)
				pressButtonMessage.SetActive (false);
			TitleFader.FadeDuration = 0.75f;
			ev.ExecuteOnCall();
			startHandler.EndLooping ();
			StartCoroutine (SetPopupFalseAfterDelay (7f));
		}

		// Reasserted every frame while the flag holds. After release, the collider is turned back
		// on whenever it is found disabled.
		if (this.KeepDisablingBedTrigger) 
		{
			this.bedCollider.enabled = false;
		} 
		else 
		{
			if (this.bedCollider.enabled == false)
				this.bedCollider.enabled = true;
		}
	}

	IEnumerator FadeInPressPlay()
	{
		float progress = 0;
		// Fades from fully transparent black to whatever color the text had when the fade began.
		Color startColor = new Color(0,0,0,0), targetColor = PressButtonText.color;
		while (progress < 1) {
			PressButtonText.color = Color.Lerp (startColor, targetColor, progress);
			// Progress grows by elapsed seconds, so the fade lasts about one second.
			progress += Time.deltaTime;
			yield return null;
		}
	}

	IEnumerator SetPopupFalseAfterDelay(float delay)
	{
		yield return new WaitForSeconds (delay);
		CanvasManager.Instance.SetOtherPopupOpen (false);
	}
}
