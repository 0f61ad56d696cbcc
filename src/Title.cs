using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;

public class Title : MonoBehaviour {
	// A singleton, used to acess all of this from outside scripts
	public static Title Instance;
	public GameSettings CurrentGameSettings;

	public GameObject PersistentScene;

	[SerializeField]
	Text m_CopyrightText1;
	[SerializeField]
	int m_Delay;

	// The target colour of the second line of copyright text
	Color m_TargetColor;

	// Is the system listening for input
	bool inputListner;

	public GameObject TitleScene;

    // Runs while loading
	void Awake() {
		if(Instance == null) {
			Instance = this;
		} else {
			// Removes only this component. The GameObject stays.
			Destroy(this);
		}

		inputListner = false;

		// Set the text to transparent
		m_TargetColor = m_CopyrightText1.color;
		// The fade starts from transparent black, so the colour channels rise along with alpha.
		m_CopyrightText1.color = new Color(0, 0, 0, 0);

		// Set the current language
		if(ObscuredPrefs.HasKey("Language")) CurrentGameSettings.CurrentLanguage = ObscuredPrefs.GetString("Language");
		else
			CurrentGameSettings.CurrentLanguage = "English";
	}

	void Start() {
		StartCoroutine(Countdown());
	}

	void Update() {
		// Keys are ignored until the fade has finished.
		if(inputListner && Input.anyKey) {
			
			Debug.Log("AnyKey Pressed");

            PersistentScene.SetActive(true);
			AudioManager.AudioManagerInstant.DontPlayNewSounds = false;
			GameObject.Find("MainMenuBGParent").transform.GetChild(0).gameObject.SetActive(true);
			GameManagerScript.Instant.EnableMainMenuBG = true;
			AudioManager.AudioManagerInstant.Play("Jellyfish");
			TitleScene.SetActive(false);
		}
	}

	IEnumerator Countdown() {
		// m_Delay is a whole number of seconds.
		yield return new WaitForSeconds(m_Delay);
		StartCoroutine(FadeInCopyright());
	}

	IEnumerator FadeInCopyright() {

		float progress = 0f;
		Color startColor = new Color(0, 0, 0, 0);

		while(progress < 1f) {
			m_CopyrightText1.color = Color.Lerp(startColor, m_TargetColor, progress);
			// Progress grows by frame time, so the fade lasts about one second.
			progress += Time.deltaTime;
			yield return null;
		}

		inputListner = true;
	}
}
