/*
 * Fills this object's Text content, font and font size from the Translations entry matching the
 * current language, in Awake and whenever Update detects a change. Without a GameManagerScript in
 * the scene, gameSet stays null and the text is never changed. Selected and Deselected recolor the
 * text.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class SetTextLanguage : MonoBehaviour {
	private GameSettings gameSet;
	private Text textToSet;
	public Language[] Translations;
	public Color SelectedColor;
	public Color DeselectedColor;
	private string LastLanguage;

	private void Awake () {
		if (FindObjectOfType<GameManagerScript> () != null) {
			gameSet = FindObjectOfType<GameManagerScript> ().CurrentGameSettings;
			LastLanguage = gameSet.CurrentLanguage;
		}
		textToSet = GetComponent<Text> ();
		SwitchLanguageText ();
	}

	private void Update () {
		// LastLanguage is recorded before switching, so each change is applied once.
		if (gameSet != null && gameSet.CurrentLanguage != LastLanguage) {
			LastLanguage = gameSet.CurrentLanguage;
			SwitchLanguageText ();
		}
	}

	public void SwitchLanguageText () {
		// Also covers being called from outside while disabled or before settings exist.
		if (gameSet == null || !enabled)
			return;
		textToSet.text = Array.Find (Translations, Lang => Lang.LanguageName == gameSet.CurrentLanguage).RelatedText;
		textToSet.font = Array.Find (Translations, Lang => Lang.LanguageName == gameSet.CurrentLanguage).RelatedFont;
		textToSet.fontSize = Array.Find (Translations, Lang => Lang.LanguageName == gameSet.CurrentLanguage).RelatedSize;
	}
	public void Selected () {
		textToSet.color = SelectedColor;
	}
	public void Deselected () {
		textToSet.color = DeselectedColor;
	}
}
