/*
 * Swaps the sprite on this object's Image and SpriteRenderer, whichever are present, for the
 * Translations entry whose LanguageName matches the game settings' current language. It does this
 * once in Awake, then again whenever Update sees the language change. Selected and Deselected tint
 * the components with the configured colors.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class SetImageLanguage : MonoBehaviour {
	private GameSettings gameSet;
	private Image targetImage;
	private SpriteRenderer targetSpriteRenderer;
	public LanguageImage[] Translations;
	public Color SelectedColor;
	public Color DeselectedColor;
	private string LastLanguage;

	private void Awake () {
		gameSet = FindObjectOfType<GameManagerScript> ().CurrentGameSettings;
		LastLanguage = gameSet.CurrentLanguage;
		targetImage = GetComponent<Image> ();
		targetSpriteRenderer = GetComponent<SpriteRenderer> ();
		SwitchLanguageText ();
	}

	private void Update () {
		if (gameSet.CurrentLanguage != LastLanguage) {
			SwitchLanguageText ();
		}
		// Updated every frame after the check, so each language change triggers exactly one
		// switch.
		LastLanguage = gameSet.CurrentLanguage;
	}

	public void SwitchLanguageText () {
		if (targetImage != null) {
			// Array.Find takes the first match, so duplicate language names resolve to the
			// earliest entry.
			targetImage.sprite = Array.Find (Translations, Lang => Lang.LanguageName == gameSet.CurrentLanguage).RelatedSprite;
		}
		if (targetSpriteRenderer != null) {
			targetSpriteRenderer.sprite = Array.Find (Translations, Lang => Lang.LanguageName == gameSet.CurrentLanguage).RelatedSprite;
		}
	}
	public void Selected () {
		targetImage.color = SelectedColor;
	}
	public void Deselected () {
		if (targetImage != null) {
			targetImage.color = DeselectedColor;
		}
		if (targetSpriteRenderer != null) {
			targetSpriteRenderer.color = DeselectedColor;
		}
	}
}
