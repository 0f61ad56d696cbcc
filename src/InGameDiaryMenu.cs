/*
 * Runs an in-game diary menu that can save, load, start a new game on a page, or show unlocks,
 * depending on ThisDiaryType. Enabling the object either plays an intro (the player sits down with
 * the diary, a camera switch, then a circle mask and music) or goes straight to a blur fade or the
 * diary itself. Public callbacks such as FinishDiaryMaskInAnimation, FinishedFadeBlur and
 * FinishedCircleMaskOut carry the open and close sequences forward when they are invoked. While
 * the diary is shown, Time.timeScale is held at 0, and Update keeps the EventSystem selection on
 * StarSelected, whose "FrameSelection" child marks the highlighted item. Save slots open a
 * confirmation dialog that locks the other buttons until it is confirmed or cancelled.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections.Generic;

/// <summary>
/// Most state here is reset in OnEnable, so the component is designed to be switched on and off
/// repeatedly rather than created per use.
/// </summary>
public class InGameDiaryMenu : MonoBehaviour {

	/// <summary>
	/// Which part of the diary currently owns input; SaveConfirmation blocks the tab switch and the
	/// close button in Update.
	/// </summary>
	public enum DiaryCurrentMode { SaveSlots = 0, SaveConfirmation = 1, Unlocks = 2}
	/// <summary>
	/// The two tabs; the numeric values match the tabNumber argument of SelectTab only in reverse
	/// (tab 0 is UNLOCKS, tab 1 is SAVE).
	/// </summary>
	public enum DiaryMenuType { UNLOCKS = 0, SAVE = 1}
	/// <summary>
	/// Can be changed from outside; Update compares it with oldSelectedMenuType and refreshes the
	/// shown panels when they differ.
	/// </summary>
	public DiaryMenuType SelectedMenuType;

	private DiaryMenuType oldSelectedMenuType;
	
	private DiaryCurrentMode currentDiaryMode;
	/// <summary>
	/// Together with nextDiaryMode, delays a mode change until the end of the next Update, so
	/// checks earlier in that Update still see the old mode.
	/// </summary>
	private bool updateDiaryModeOnNextFrame = false;
	private DiaryCurrentMode nextDiaryMode;

	public GameObject UnlocksMenuObject;
	public GameObject SavesMenuObject;

	public GameObject DiaryBackgroundObject;

	public GameObject InstructionsObject;

	public Text ChoosePageText;

	/// <summary>
	/// Each slot's name must end in a single digit, which is parsed as the page number passed to
	/// the game manager.
	/// </summary>
	public GameObject[] SaveSlots;

	/// <summary>
	/// Activated by FinishAndDisable on the paths that skip the return animation.
	/// </summary>
	public GameObject ObjectToReenableWhenClosing;

	public CircleMaskAnimation CircleMask;

	public DiaryBackgroundBlurAnimation DiaryBackgroundBlur;

	/// <summary>
	/// Chooses which tabs are visible, what the page prompt says and what confirming a slot does.
	/// </summary>
	public enum DiaryType { ONLY_SAVE = 0, ONLY_LOAD = 1, ONLY_UNLOCKS = 2, ONLY_NEW = 3, SAVE_AND_UNLOCKS = 4 }
	public DiaryType ThisDiaryType = DiaryType.SAVE_AND_UNLOCKS;

	public AudioSource DiaryMusic;
	/// <summary>
	/// Seconds after the circle mask starts before the diary music begins.
	/// </summary>
	public float MusicDelayAfterMaskStart = 2.0f;

	public AudioSource OpenDiarySound;
	public AudioSource CloseDiarySound;
	/// <summary>
	/// Seconds after CloseDiary before the close sound and music fade begin.
	/// </summary>
	public float DelayForCloseSound = 1.5f;
	public float MusicFadeOutDuration = 1.0f;

	public RawImage TabYume;
	public RawImage TabNikki;

	public Texture2D TabYumeOpenedTexture;
	public Texture2D TabYumeClosedTexture;
	public Texture2D TabNikkiOpenedTexture;
	public Texture2D TabNikkiClosedTexture;

	public Image LowerTextNavigate;
	public GameObject LowerTextNavigateText;
	public Image LowerTextLeft;
	public Image LowerTextRight;
	public GameObject LowerTextChangePage;
	public Image LowerTextCloseDiary;
	public GameObject LowerTextSelect;
	public Image LowerTextSelectImage;

	public bool ShowCircleAnimations = true;
	public bool ShowFadeBlurAnimations = true;

	/// <summary>
	/// Seconds the sit animation plays before the circle mask is shown.
	/// </summary>
	public float timeBeforeCircleMaskIn = 4.18f;
	/// <summary>
	/// Normalized time in the sit animation where closing resumes, so the player plays the closing
	/// part of the same clip.
	/// </summary>
	public float AnimationTimeToStartWhenClosing = 0.685f;

	private bool firstTime = true;
	/// <summary>
	/// The time scale in effect when the diary was enabled; restored by OnDisable and by the close
	/// paths.
	/// </summary>
	private float originalTimeScale = 1.0f;

	/// <summary>
	/// The item the menu treats as selected; Update pulls the EventSystem back to it whenever
	/// selection lands on nothing or on a tab button.
	/// </summary>
	public GameObject StarSelected;
	private GameObject PreviouslySelected;

	private EventSystem Es;
	private CanvasShow canvasShow;

	private bool showDiary = false;

	private bool WaitForNextFrame = false;

	private Animator playerAnimator;
	private Animator diaryObjsAnimator;

	/// <summary>
	/// True while an open or close animation runs; it keeps Update from accepting the tab switch or
	/// cancel, and stops OnEnable from pausing time.
	/// </summary>
	private bool playingMadotsukiAnimation = false;

	/// <summary>
	/// Guards CloseDiary so a second cancel press during closing is ignored.
	/// </summary>
	private bool closingDiary = false;

	/// <summary>
	/// How many times LoopEnd lets the sit animations repeat their middle section.
	/// </summary>
	public int loopsAmount = 1;
	private int loopsRemaining = 1;
	public float timeBeforeTimeBeforeChangingCamera = 6.0f;
	public float additionalTimeBeforeReenablingInputs = 2.0f;

	public TranslationsSettings TranslationsSettingsAsset;
	/// <summary>
	/// Indexed in step with TranslationsSettingsAsset.languageNames and fonts, so each language
	/// needs an entry at the same position.
	/// </summary>
	public List<int> fontSizes;

	/// <summary>
	/// Looks up scene singletons in Awake so OnEnable, which can run before Start, already has
	/// them.
	/// </summary>
	void Awake() {
		Es = FindObjectOfType<EventSystem>();
		canvasShow = FindObjectOfType<CanvasShow>();
	}

	/// <summary>
	/// HighlightButton re-selects StarSelected one frame later so its highlight is applied.
	/// </summary>
	void Start() {
		Es.SetSelectedGameObject(StarSelected);
		oldSelectedMenuType = SelectedMenuType;
		StartCoroutine(HighlightButton());
	}

	/// <summary>
	/// Each call uses up one loop. While more than one remains, both animations jump back to
	/// normalized time 0.385. Example: with loopsAmount 3, the first two calls restart the section
	/// and the third lets the clip continue.
	/// </summary>
	public void LoopEnd() {
		if(loopsRemaining > 1) {
			if(playerAnimator != null) {
				playerAnimator.Play ("SitDiary", 0, 0.385f);
			}
			if(diaryObjsAnimator != null) {
				diaryObjsAnimator.Play ("Madotsuki_SitDiaryObjects", 0, 0.385f);
			}
		}
		loopsRemaining -= 1;
	}

	/// <summary>
	/// Sets up and plays the sit-down intro. Inputs may not be re-enabled until PlayMusicAfterDelay
	/// allows it. The player is snapped to a fixed local pose several times across frames, and
	/// again every frame while waiting, so physics and root motion do not drift it before the
	/// circle mask appears.
	/// </summary>
	IEnumerator ActivateCircleMaskAfterAnimation() {
		InputManager.AllowReenablingInputs = false;
		GameObject playerObj = GameObject.Find("Player");

		// Waits a frame before touching the player so the lookups and state from OnEnable have
		// settled.
		yield return new WaitForEndOfFrame();
		if(playerObj != null) {
			// The sprite child's Animator drives the sit animation; its local offset is zeroed so
			// only the parent carries the pose.
			GameObject spriteObj = playerObj.transform.GetChild(0).gameObject;
			if(spriteObj != null) {
				playerAnimator = spriteObj.GetComponent<Animator>();
			}
			playerObj.transform.localPosition = new Vector3(-5.169935f, -1.013026f, +4.1974897f);
			playerObj.transform.localEulerAngles = new Vector3(0f, -23.963f, 0f);
			playerAnimator.transform.localPosition = new Vector3(0f, 0f, 0f);
			playerAnimator.transform.localEulerAngles = new Vector3(0f, 0f, 0f);
		}

		yield return new WaitForEndOfFrame();
		GameObject DiaryCameraObj = GameObject.Find("Virtual Camera Diary");
		if(DiaryCameraObj != null) {
			// Switches on the dedicated diary camera for the sit-down shot.
			DiaryCameraObj.GetComponent<Camera>().enabled = true;
		}

		if(playerObj != null) {
			// Kinematic so gravity and collisions do not move the player while seated.
			playerObj.GetComponent<Rigidbody>().isKinematic = true;
			playerObj.transform.localPosition = new Vector3(-5.169935f, -1.013026f, +4.1974897f);
			playerObj.transform.localEulerAngles = new Vector3(0f, -23.963f, 0f);
			playerAnimator.transform.localPosition = new Vector3(0f, 0f, 0f);
			playerAnimator.transform.localEulerAngles = new Vector3(0f, 0f, 0f);
			// The pose is applied once more on the following frame, in case the previous frame's
			// physics step moved the body.
			yield return null;
			playerObj.transform.localPosition = new Vector3(-5.169935f, -1.013026f, +4.1974897f);
			playerObj.transform.localEulerAngles = new Vector3(0f, -23.963f, 0f);
			playerAnimator.transform.localPosition = new Vector3(0f, 0f, 0f);
			playerAnimator.transform.localEulerAngles = new Vector3(0f, 0f, 0f);
		}

		GameObject diaryObjs = GameObject.Find("DiaryObjects");
		if(diaryObjs != null) {
			diaryObjsAnimator = diaryObjs.GetComponent<Animator>();
		}

		if(playerAnimator != null) {
			// Root motion is left on so the clip moves the sprite child; FinishAnimationAndReturn
			// later folds that offset back into the parent.
			playerAnimator.applyRootMotion = true;
			playerAnimator.Play("SitDiary");
			OpenDiarySound.Play();
		}
		if(diaryObjsAnimator != null) {
			diaryObjsAnimator.Play ("Madotsuki_SitDiaryObjects");
		}

		playerObj.transform.localPosition = new Vector3(-5.169935f, -1.013026f, +4.1974897f);
		playerObj.transform.localEulerAngles = new Vector3(0f, -23.963f, 0f);
		playerAnimator.transform.localPosition = new Vector3(0f, 0f, 0f);
		playerAnimator.transform.localEulerAngles = new Vector3(0f, 0f, 0f);

		// This wait uses Time.deltaTime, and OnEnable does not pause time on this path, so it
		// counts real animation time.
		float time = 0;
		while(time < timeBeforeCircleMaskIn) {
			yield return null;
			time += Time.deltaTime;
			if(playerObj != null) {
				playerObj.transform.localPosition = new Vector3(-5.169935f, -1.013026f, +4.1974897f);
				playerObj.transform.localEulerAngles = new Vector3(0f, -23.963f, 0f);
			}
		}

		// From here the circle mask animation takes over; its finish is expected to lead to
		// FinishDiaryMaskInAnimation.
		CircleMask.gameObject.SetActive(true);
		CircleMask.StartInAnimation();
		StartCoroutine(PlayMusicAfterDelay(MusicDelayAfterMaskStart));
	}

	/// <summary>
	/// WaitForSeconds counts scaled time, so this delay does not progress while Time.timeScale is
	/// 0. Input re-enabling is allowed again only once the music has started.
	/// </summary>
	IEnumerator PlayMusicAfterDelay(float delay) {
		yield return new WaitForSeconds(delay);
	 	PlayDeathAudio.PlayDeathAudioInstance.PlayWithoutDeath();
		DiaryMusic.volume = 1.0f;
		DiaryMusic.Play();
		InputManager.AllowReenablingInputs = true;
	}

	/// <summary>
	/// Returns the player to normal control after the circle mask has closed. It restores the time
	/// scale, waits timeBeforeTimeBeforeChangingCamera seconds, and then folds the sprite child's
	/// animated offset into the parent transform. This repeats every frame for
	/// additionalTimeBeforeReenablingInputs seconds while root motion is still on, and once more
	/// after root motion is turned off. Only then are inputs and movement re-enabled and the diary
	/// object deactivated. It relies on playerAnimator having been found by the intro coroutine.
	/// </summary>
	IEnumerator FinishAnimationAndReturn() {
		Time.timeScale = originalTimeScale;
		yield return new WaitForSeconds(timeBeforeTimeBeforeChangingCamera);

		GameObject playerObj = playerAnimator.transform.parent.gameObject;

		//https://answers.unity.com/questions/1569852/how-to-inherit-full-transform-from-animator-to-gam.html
		{

			// The child's local offset is in the parent's unrotated frame, so it is rotated by the
			// parent's yaw before being added. Example: parent yaw 90 and child offset (0,0,1)
			// give a rotated offset of (1,0,0) added to the parent's position.
			Quaternion rotate = Quaternion.AngleAxis(playerObj.transform.localEulerAngles.y, Vector3.up);
			Vector3 rotatedTranslation = rotate * playerAnimator.transform.localPosition;

			playerObj.transform.localPosition += rotatedTranslation;
			// The height is forced to a fixed value so the baked offset cannot lift or sink the
			// player.
			playerObj.transform.localPosition = new Vector3(playerObj.transform.localPosition.x, -0.9996f, playerObj.transform.localPosition.z);
			playerObj.transform.localEulerAngles += playerAnimator.transform.localEulerAngles;

			playerAnimator.transform.localPosition = new Vector3(0f, 0f, 0f);
			playerAnimator.transform.localEulerAngles = new Vector3(0f, 0f, 0f);
		}

		GameObject DiaryCameraObj = GameObject.Find("Virtual Camera Diary");

		if(playerObj != null) {
			// Physics is restored before the camera switch so the player can move again once
			// control returns.
			playerObj.GetComponent<Rigidbody>().isKinematic = false;
		}
		yield return null;

		if(DiaryCameraObj != null) {
			DiaryCameraObj.GetComponent<Camera>().enabled = false;
		}

		float time = 0;

		// Root motion keeps moving the child during this window, so the offset is baked every
		// frame to keep the child at zero under the parent.
		while(time < additionalTimeBeforeReenablingInputs) {

			time += Time.deltaTime;

			//https://answers.unity.com/questions/1569852/how-to-inherit-full-transform-from-animator-to-gam.html
			{

				Quaternion rotate = Quaternion.AngleAxis(playerObj.transform.localEulerAngles.y, Vector3.up);
				Vector3 rotatedTranslation = rotate * playerAnimator.transform.localPosition;

				playerObj.transform.localPosition += rotatedTranslation;
				playerObj.transform.localPosition = new Vector3(playerObj.transform.localPosition.x, -0.9996f, playerObj.transform.localPosition.z);
				playerObj.transform.localEulerAngles += playerAnimator.transform.localEulerAngles;

				playerAnimator.transform.localPosition = new Vector3(0f, 0f, 0f);
				playerAnimator.transform.localEulerAngles = new Vector3(0f, 0f, 0f);
			}

			yield return null;
		}

		// Root motion is turned off before the last bake so no further offset builds up on the
		// child.
		playerAnimator.applyRootMotion = false;

		//https://answers.unity.com/questions/1569852/how-to-inherit-full-transform-from-animator-to-gam.html
		{

			Quaternion rotate = Quaternion.AngleAxis(playerObj.transform.localEulerAngles.y, Vector3.up);
			Vector3 rotatedTranslation = rotate * playerAnimator.transform.localPosition;

			playerObj.transform.localPosition += rotatedTranslation;
			playerObj.transform.localPosition = new Vector3(playerObj.transform.localPosition.x, -0.9996f, playerObj.transform.localPosition.z);
			playerObj.transform.localEulerAngles += playerAnimator.transform.localEulerAngles;

			playerAnimator.transform.localPosition = new Vector3(0f, 0f, 0f);
			playerAnimator.transform.localEulerAngles = new Vector3(0f, 0f, 0f);
		}

		if(!InputManager.AllowReenablingInputs) {
			InputManager.AllowReenablingInputs = true;
		}
		InputManager.DeactiveInputs = false;
		InputManager.DisableMovements = false;
		// Deactivating triggers OnDisable, which restores the time scale again.
		gameObject.SetActive(false);
	}

	/// <summary>
	/// Resets the open and close flags, hides the diary, and picks one of three opening paths: the
	/// animated intro, a blur fade, or showing the diary at once. It then configures the tabs and
	/// prompt for ThisDiaryType and re-enables the slot buttons. Time is frozen only when no intro
	/// animation is playing, since the intro coroutine needs time to run.
	/// </summary>
	void OnEnable() {
		closingDiary = false;
		playingMadotsukiAnimation = false;
		ShowDiary(false);
		DiaryBackgroundObject.SetActive(false);
		SavesMenuObject.SetActive(false);
		// Position of the current language in the translation list; it selects both the font and
		// the matching entry in fontSizes.
		int translatedFontIndex = TranslationsSettingsAsset.languageNames.FindIndex(l => l == GameManagerScript.Instant.CurrentGameSettings.CurrentLanguage);

		// The loop count is restored on each opening, so LoopEnd repeats the same number of times
		// every time the diary opens.
		loopsRemaining = loopsAmount;
		oldSelectedMenuType = SelectedMenuType;

		// On the intro path, Update ignores tab and cancel input because playingMadotsukiAnimation
		// is set, and inputs are deactivated until the return sequence finishes.
		if(ShowCircleAnimations) {
			playingMadotsukiAnimation = true;
			InputManager.DeactiveInputs = true;
			StartCoroutine(ActivateCircleMaskAfterAnimation());
		} else {
			CircleMask.gameObject.SetActive(false);

			if(ShowFadeBlurAnimations) {
				DiaryBackgroundBlur.StartFadeAnimation(DiaryBackgroundBlurAnimation.AnimationDirection.IN);
			} else {
				ShowDiary(true);
			}
		}

		// SelectTab runs before ShowDiary(true) on the intro path, so it only records the tab
		// there; the panels are refreshed later when the diary is shown.
		switch(ThisDiaryType) {
			case DiaryType.ONLY_SAVE: {
				SelectTab(1);
				TabYume.gameObject.SetActive(false);
				TabNikki.gameObject.SetActive(false);
				ChoosePageText.text = TranslationsSettingsAsset.GetTranslatedValue(GameManagerScript.Instant.CurrentGameSettings.CurrentLanguage, "Choose a page to write");
				ChoosePageText.font = TranslationsSettingsAsset.fonts[translatedFontIndex];
				ChoosePageText.fontSize = fontSizes[translatedFontIndex];
				LowerTextSelect.SetActive(true);
				LowerTextSelectImage.gameObject.SetActive(true);
				break;
			}
			case DiaryType.ONLY_LOAD: {
				SelectTab(1);
				TabYume.gameObject.SetActive(false);
				TabNikki.gameObject.SetActive(false);
				ChoosePageText.text = TranslationsSettingsAsset.GetTranslatedValue(GameManagerScript.Instant.CurrentGameSettings.CurrentLanguage, "Choose a page to read");
				ChoosePageText.font = TranslationsSettingsAsset.fonts[translatedFontIndex];
				ChoosePageText.fontSize = fontSizes[translatedFontIndex];
				LowerTextSelect.SetActive(true);
				LowerTextSelectImage.gameObject.SetActive(true);
				break;
			}
			// The unlocks-only diary has no page prompt and hides the select hint, because it
			// never opens a slot dialog.
			case DiaryType.ONLY_UNLOCKS: {
				SelectTab(0);
				TabYume.gameObject.SetActive(false);
				TabNikki.gameObject.SetActive(false);
				LowerTextSelect.SetActive(false);
				LowerTextSelectImage.gameObject.SetActive(false);
				break;
			}
			case DiaryType.SAVE_AND_UNLOCKS: {
				SelectTab(0);
				TabYume.gameObject.SetActive(true);
				TabNikki.gameObject.SetActive(true);
				ChoosePageText.text = TranslationsSettingsAsset.GetTranslatedValue(GameManagerScript.Instant.CurrentGameSettings.CurrentLanguage, "Choose a page to read");
				ChoosePageText.font = TranslationsSettingsAsset.fonts[translatedFontIndex];
				ChoosePageText.fontSize = fontSizes[translatedFontIndex];
				LowerTextSelect.SetActive(true);
				LowerTextSelectImage.gameObject.SetActive(true);
				break;
			}
			case DiaryType.ONLY_NEW: {
				SelectTab(1);
				TabYume.gameObject.SetActive(false);
				TabNikki.gameObject.SetActive(false);
				ChoosePageText.text = TranslationsSettingsAsset.GetTranslatedValue(GameManagerScript.Instant.CurrentGameSettings.CurrentLanguage, "Choose a page to write");
				ChoosePageText.font = TranslationsSettingsAsset.fonts[translatedFontIndex];
				ChoosePageText.fontSize = fontSizes[translatedFontIndex];
				LowerTextSelect.SetActive(true);
				LowerTextSelectImage.gameObject.SetActive(true);
				break;
			}
		}

		// Refreshes the unlock page contents each time the diary opens, so progress made since the
		// last opening is shown.
		UnlocksMenuObject.GetComponent<DiaryUnlockablesPageSet>().RefreshProgressShown();

		// Undoes any lock left by StartSaveDialog if the diary was closed with a dialog still
		// open.
		foreach(GameObject g in SaveSlots) {
			g.GetComponent<Button>().interactable = true;
			g.GetComponent<Button>().enabled = true;

			TabYume.transform.Find("YumeButton").GetComponent<Button>().interactable = true;
			TabNikki.transform.Find("NikkiButton").GetComponent<Button>().interactable = true;
		}

		// Falls back to the first slot when nothing has been selected yet.
		if(StarSelected == null) {
			StarSelected = SaveSlots[0];
		}

		Es.SetSelectedGameObject(StarSelected);
		UpdateSelected();

		// Captured after the intro coroutine has started but before any pause, so this is the
		// game's running scale.
		originalTimeScale = Time.timeScale;
		if(!playingMadotsukiAnimation) {
			Time.timeScale = 0.0f;
		}
		updateDiaryModeOnNextFrame = false;
	}

	void OnDisable() {
		Time.timeScale = originalTimeScale;
	}

	/// <summary>
	/// Each frame, selection is guarded and input is handled. Landing on nothing or on a tab button
	/// snaps the selection back to StarSelected. While confirming, any object other than YesButton
	/// or NoButton is rejected. Otherwise the new object becomes StarSelected. The tab switch and
	/// cancel are accepted only when no animation is running and no dialog is open. The deferred
	/// mode change is applied last.
	/// </summary>
	void Update() {
		if(Es.currentSelectedGameObject != StarSelected) {
			if(Es.currentSelectedGameObject == null || Es.currentSelectedGameObject.name.Equals("YumeButton") || Es.currentSelectedGameObject.name == "NikkiButton") {
				Es.SetSelectedGameObject(StarSelected);
				// Re-shows the frame, since the stored item may have had its frame hidden while
				// the selection was elsewhere.
				if(StarSelected.transform.Find("FrameSelection")) {
					StarSelected.transform.Find("FrameSelection").gameObject.SetActive(true);
				}
			}
			else {
				switch (currentDiaryMode) {
					case DiaryCurrentMode.SaveConfirmation:
						if(Es.currentSelectedGameObject.name != "YesButton" && Es.currentSelectedGameObject.name != "NoButton") {
							Es.SetSelectedGameObject(StarSelected);
						} else {
							UpdateSelected();
						}
						break;

					case DiaryCurrentMode.SaveSlots:
						UpdateSelected();
						break;

					case DiaryCurrentMode.Unlocks:
						UpdateSelected();
						break;
				}
			}
		}

		if(!playingMadotsukiAnimation && currentDiaryMode != DiaryCurrentMode.SaveConfirmation) {
			// The Y button toggles between the two tabs, but only in the diary type that shows
			// both.
			if(Input.GetButtonDown("XboxY") && ThisDiaryType == DiaryType.SAVE_AND_UNLOCKS)
				SelectTab(SelectedMenuType == DiaryMenuType.UNLOCKS ? 1 : 0);
			if(GameManagerScript.Instant.GetMenuCancelButtonDown()) {
				AudioManager.AudioManagerInstant.Play("ButtonCancel");
				CloseDiary();
			}
		}

		// Catches SelectedMenuType changes made directly on the field, for example by tab buttons,
		// and refreshes only while the diary is visible.
		if(oldSelectedMenuType != SelectedMenuType && showDiary) {
			oldSelectedMenuType = SelectedMenuType;
			UpdateShownMenuType();
		}

		// Applied at the end, so this frame's tab and cancel checks above still used the old mode.
		if(updateDiaryModeOnNextFrame) {
			updateDiaryModeOnNextFrame = false;
			currentDiaryMode = nextDiaryMode;
		}
	}

	/// <summary>
	/// Moves the "FrameSelection" highlight from the previous StarSelected to whatever the
	/// EventSystem now selects. Tab buttons are skipped so they never become StarSelected; their
	/// frames are managed by UpdateShownMenuType.
	/// </summary>
	void UpdateSelected() {
		if(Es.currentSelectedGameObject.name == "NikkiButton" || Es.currentSelectedGameObject.name == "YumeButton")
			return;
		if(StarSelected != null && StarSelected.transform.Find("FrameSelection") != null) {
			StarSelected.transform.Find("FrameSelection").gameObject.SetActive(false);
		}
		StarSelected = Es.currentSelectedGameObject;
		if(StarSelected != null && StarSelected.transform.Find("FrameSelection") != null) {
			StarSelected.transform.Find("FrameSelection").gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Used by the dialog buttons so the press that closes a dialog cannot also count as a cancel
	/// in Update within that same frame.
	/// </summary>
	void SetNextDiaryMode(DiaryCurrentMode mode) {
		updateDiaryModeOnNextFrame = true;
		nextDiaryMode = mode;
	}

	/// <summary>
	/// Writes the confirmation prompt into the slot's Title and blanks its detail texts while the
	/// dialog is up. The page number is the last character of the slot name, for example "Slot3"
	/// gives "3" and 3. Translated prompts contain the digit '1', and every '1' is replaced with
	/// that page digit, so "Start new game on page 1?" becomes "...page 3?" for slot 3.
	/// </summary>
	void SetSaveSlotSaveDialogText(GameObject SaveSlot) {
		string pageNumberString = SaveSlot.name.Substring(SaveSlot.name.Length - 1);
		int slotNum = int.Parse(SaveSlot.name.Substring(SaveSlot.name.Length - 1));

		int translatedFontIndex = TranslationsSettingsAsset.languageNames.FindIndex(l => l == GameManagerScript.Instant.CurrentGameSettings.CurrentLanguage);
		switch(ThisDiaryType) {
			case DiaryType.ONLY_SAVE:
			case DiaryType.SAVE_AND_UNLOCKS:
				// An empty page asks to save; an occupied one warns in red about overwriting.
				if(GameManagerScript.Instant.IsSaveSlotEmpty(slotNum)) {
					SaveSlot.transform.Find("Title").GetComponent<Text>().text = "<color=black>Save game on page "+pageNumberString+"?</color>";
				} else {
					SaveSlot.transform.Find("Title").GetComponent<Text>().text = "<color=red>Overwrite?</color>";
				}
				break;
			case DiaryType.ONLY_NEW:
				string newGamePageNumber = string.Empty;

				if(GameManagerScript.Instant.IsSaveSlotEmpty(slotNum)) {
					newGamePageNumber = TranslationsSettingsAsset.GetTranslatedValue(GameManagerScript.Instant.CurrentGameSettings.CurrentLanguage, "Start new game on page 1?").Replace('1', pageNumberString.ToString()[0]);
					SaveSlot.transform.Find("Title").GetComponent<Text>().text = "<color=black>"+newGamePageNumber+"</color>";
					SaveSlot.transform.Find("Title").GetComponent<Text>().font = TranslationsSettingsAsset.fonts[translatedFontIndex];
					SaveSlot.transform.Find("Title").GetComponent<Text>().fontSize = fontSizes[translatedFontIndex];
				} else {
					newGamePageNumber = TranslationsSettingsAsset.GetTranslatedValue(GameManagerScript.Instant.CurrentGameSettings.CurrentLanguage, "Overwrite on page 1?").Replace('1', pageNumberString.ToString()[0]);
					SaveSlot.transform.Find("Title").GetComponent<Text>().text = "<color=red>"+newGamePageNumber+"</color>";
					SaveSlot.transform.Find("Title").GetComponent<Text>().font = TranslationsSettingsAsset.fonts[translatedFontIndex];
					SaveSlot.transform.Find("Title").GetComponent<Text>().fontSize = fontSizes[translatedFontIndex];
				}
				break;
			case DiaryType.ONLY_LOAD:
				string loadPageNumber = TranslationsSettingsAsset.GetTranslatedValue(GameManagerScript.Instant.CurrentGameSettings.CurrentLanguage, "Load game on page 1").Replace('1', pageNumberString.ToString()[0]);
				SaveSlot.transform.Find("Title").GetComponent<Text>().text = "<color=black>"+loadPageNumber+"?</color>";
				SaveSlot.transform.Find("Title").GetComponent<Text>().font = TranslationsSettingsAsset.fonts[translatedFontIndex];
				SaveSlot.transform.Find("Title").GetComponent<Text>().fontSize = fontSizes[translatedFontIndex];
				break;
			case DiaryType.ONLY_UNLOCKS:
				SaveSlot.transform.Find("Title").GetComponent<Text>().text = "Save game on page "+pageNumberString+"?";
				SaveSlot.transform.Find("Title").GetComponent<Text>().font = TranslationsSettingsAsset.fonts[translatedFontIndex];
				SaveSlot.transform.Find("Title").GetComponent<Text>().fontSize = fontSizes[translatedFontIndex];
				break;
		}

		// Cleared so the slot's summary fields do not show behind the dialog.
		SaveSlot.transform.Find("Effects").GetComponent<Text>().text = string.Empty;
		SaveSlot.transform.Find("Collectibles").GetComponent<Text>().text = string.Empty;
		SaveSlot.transform.Find("Dreams").GetComponent<Text>().text = string.Empty;
		SaveSlot.transform.Find("Empty").GetComponent<Text>().text = string.Empty;
	}

	/// <summary>
	/// The EventSystem ignores a call that selects the object that is already selected. Clearing
	/// the selection first and selecting again after the frame makes it a real change, so the
	/// highlight is applied.
	/// </summary>
	IEnumerator HighlightButton() {
		Es.SetSelectedGameObject(null);
		yield return new WaitForEndOfFrame();
		Es.SetSelectedGameObject(StarSelected);
		UpdateSelected();
	}
	/// <summary>
	/// Shows the panel, tab textures, tab frames and bottom hints for SelectedMenuType, and sets
	/// currentDiaryMode to match. The saves panel is activated only while showDiary is true, so
	/// calling this during the intro does not reveal it early.
	/// </summary>
	public void UpdateShownMenuType() {
		switch (SelectedMenuType) {
			case DiaryMenuType.SAVE: {
				UnlocksMenuObject.SetActive(false);
				if(showDiary)
					SavesMenuObject.SetActive(true);
				if(ThisDiaryType == DiaryType.SAVE_AND_UNLOCKS) {
					TabNikki.texture = TabNikkiOpenedTexture;
					TabYume.texture = TabYumeClosedTexture;
					TabNikki.transform.Find("NikkiButton").Find("FrameSelection").gameObject.SetActive(true);
					TabYume.transform.Find("YumeButton").Find("FrameSelection").gameObject.SetActive(false);
				} else {
					TabNikki.gameObject.SetActive(false);
					TabYume.gameObject.SetActive(false);
				}

				currentDiaryMode = DiaryCurrentMode.SaveSlots;

				// Focus moves to the first slot only if the stored selection is not a slot, judged
				// by "Slot" in its name. Returning to the saves tab therefore keeps the last slot
				// chosen.
				if(StarSelected == null || StarSelected != null && !StarSelected.name.Contains("Slot")) {
					Es.SetSelectedGameObject(SaveSlots[0]);
				}

				LowerTextNavigate.gameObject.SetActive(true);
				LowerTextNavigateText.SetActive(true);
				LowerTextLeft.gameObject.SetActive(false);
				LowerTextRight.gameObject.SetActive(false);
				LowerTextChangePage.gameObject.SetActive(false);
				break;
			}
			case DiaryMenuType.UNLOCKS: {
				UnlocksMenuObject.SetActive(true);
				SavesMenuObject.SetActive(false);
				if(ThisDiaryType == DiaryType.SAVE_AND_UNLOCKS) {
					TabNikki.texture = TabNikkiClosedTexture;
					TabYume.texture = TabYumeOpenedTexture;
					TabNikki.transform.Find("NikkiButton").Find("FrameSelection").gameObject.SetActive(false);
					TabYume.transform.Find("YumeButton").Find("FrameSelection").gameObject.SetActive(true);
				} else {
					TabNikki.gameObject.SetActive(false);
					TabYume.gameObject.SetActive(false);
				}

				currentDiaryMode = DiaryCurrentMode.Unlocks;
				LowerTextNavigate.gameObject.SetActive(false);
				LowerTextNavigateText.SetActive(false);
				LowerTextLeft.gameObject.SetActive(true);
				LowerTextRight.gameObject.SetActive(true);
				LowerTextChangePage.gameObject.SetActive(true);
				
				// The change-page hint is widened for two specific language names and uses a
				// default width otherwise.
				RectTransform ChangePageRect = LowerTextChangePage.GetComponent(typeof(RectTransform)) as RectTransform;
				if(GameManagerScript.Instant.CurrentGameSettings.CurrentLanguage == "日本語") {
					ChangePageRect.sizeDelta = new Vector2(322.130f, ChangePageRect.sizeDelta.y);
				}
				else if(GameManagerScript.Instant.CurrentGameSettings.CurrentLanguage == "ロシア語") {
					ChangePageRect.sizeDelta = new Vector2(230.000f, ChangePageRect.sizeDelta.y);
				}
				else {
					ChangePageRect.sizeDelta = new Vector2(225.000f, ChangePageRect.sizeDelta.y);
				}
				break;
			}
		}
	}

	/// <summary>
	/// Only 0 (unlocks) and 1 (saves) are accepted. oldSelectedMenuType is synced here so Update
	/// does not refresh the panels a second time.
	/// </summary>
	public void SelectTab(int tabNumber) {
		if (tabNumber < 0 || tabNumber > 1) {
			Debug.LogError("tabNumber error in InGameDiaryMenu. The only valid values are 0 for Unlocks menu and 1 for Saves Menu.");
			return;
		}
		SelectedMenuType = tabNumber == 0 ? DiaryMenuType.UNLOCKS : DiaryMenuType.SAVE;
		oldSelectedMenuType = SelectedMenuType;

		currentDiaryMode = (tabNumber == 0) ? DiaryCurrentMode.Unlocks : DiaryCurrentMode.SaveSlots;
		if(showDiary)
			UpdateShownMenuType();
	}

	/// <summary>
	/// Called when the intro circle mask finishes. It freezes time for the open menu, then either
	/// starts the blur fade or shows the diary directly.
	/// </summary>
	public void FinishDiaryMaskInAnimation() {
		Time.timeScale = 0.0f;

		if(ShowFadeBlurAnimations) {
			DiaryBackgroundBlur.StartFadeAnimation(DiaryBackgroundBlurAnimation.AnimationDirection.IN);
		} else {
			ShowDiary(true);
		}
	}

	/// <summary>
	/// Showing also ends the animation lock and refreshes the panels before focus returns to
	/// StarSelected. Hiding turns off both panels whatever tab is selected.
	/// </summary>
	public void ShowDiary(bool show = true) {
		if(ThisDiaryType == DiaryType.SAVE_AND_UNLOCKS) {
			TabYume.gameObject.SetActive(show);
			TabNikki.gameObject.SetActive(show);
		}

		DiaryBackgroundObject.SetActive(show);
		InstructionsObject.SetActive(show);

		showDiary = show;

		if(show) {
			playingMadotsukiAnimation = false;
			UpdateShownMenuType();
			Es.SetSelectedGameObject(StarSelected);
			if(SelectedMenuType == DiaryMenuType.SAVE) {
				SavesMenuObject.SetActive(true);
			}
			else {
				SavesMenuObject.SetActive(false);
			}
		} else {
			SavesMenuObject.SetActive(false);
			UnlocksMenuObject.SetActive(false);
		}
	}

	/// <summary>
	/// Opens the confirmation dialog on a slot. An empty page in a load-only diary is ignored. All
	/// slot and tab buttons are disabled so navigation stays inside the dialog. Focus starts on Yes
	/// for an empty page and on No for an occupied one, except when loading, where it always starts
	/// on Yes. The mode becomes SaveConfirmation at once, so Update's cancel handling is blocked.
	/// </summary>
	public void StartSaveDialog(GameObject SaveSlot) {
		int slotNum = int.Parse(SaveSlot.name.Substring(SaveSlot.name.Length - 1));

		if(ThisDiaryType == DiaryType.ONLY_LOAD && GameManagerScript.Instant.IsSaveSlotEmpty(slotNum)) {
			return;
		}

		SetSaveSlotSaveDialogText(SaveSlot);

		SaveSlot.transform.Find("ConfirmationDialogue").gameObject.SetActive(true);

		foreach(GameObject g in SaveSlots) {
			g.GetComponent<Button>().interactable = false;
			g.GetComponent<Button>().enabled = false;

			TabYume.transform.Find("YumeButton").GetComponent<Button>().interactable = false;
			TabNikki.transform.Find("NikkiButton").GetComponent<Button>().interactable = false;
		}

		// Moved to the end of its parent's children so the slot and its dialog draw on top of
		// neighbouring slots.
		SaveSlot.transform.SetAsLastSibling();

		switch(ThisDiaryType) {
			case DiaryType.ONLY_SAVE:
			case DiaryType.ONLY_NEW:
			case DiaryType.SAVE_AND_UNLOCKS:
				if(GameManagerScript.Instant.IsSaveSlotEmpty(slotNum)) {
					StarSelected = SaveSlot.transform.Find("ConfirmationDialogue").Find("YesButton").gameObject;
				} else {
					StarSelected = SaveSlot.transform.Find("ConfirmationDialogue").Find("NoButton").gameObject;
				}
				break;
			case DiaryType.ONLY_LOAD:
				StarSelected = SaveSlot.transform.Find("ConfirmationDialogue").Find("YesButton").gameObject;
				break;
		}

		GameObject YesButton = SaveSlot.transform.Find("ConfirmationDialogue").Find("YesButton").gameObject;
		GameObject NoButton = SaveSlot.transform.Find("ConfirmationDialogue").Find("NoButton").gameObject;
		int translatedFontIndex = TranslationsSettingsAsset.languageNames.FindIndex(l => l == GameManagerScript.Instant.CurrentGameSettings.CurrentLanguage);
		YesButton.transform.Find("Text").GetComponent<Text>().text = TranslationsSettingsAsset.GetTranslatedValue(GameManagerScript.Instant.CurrentGameSettings.CurrentLanguage, "Yes");
		YesButton.transform.Find("Text").GetComponent<Text>().font = TranslationsSettingsAsset.fonts[translatedFontIndex];
		YesButton.transform.Find("Text").GetComponent<Text>().fontSize = fontSizes[translatedFontIndex];
		NoButton.transform.Find("Text").GetComponent<Text>().text = TranslationsSettingsAsset.GetTranslatedValue(GameManagerScript.Instant.CurrentGameSettings.CurrentLanguage, "No");
		NoButton.transform.Find("Text").GetComponent<Text>().font = TranslationsSettingsAsset.fonts[translatedFontIndex];
		NoButton.transform.Find("Text").GetComponent<Text>().fontSize = fontSizes[translatedFontIndex];

		// Both frames are cleared first so that only the one UpdateSelected turns on stays
		// visible.
		YesButton.transform.Find("FrameSelection").gameObject.SetActive(false);
		NoButton.transform.Find("FrameSelection").gameObject.SetActive(false);

		Es.SetSelectedGameObject(StarSelected);
		UpdateSelected();

		currentDiaryMode = DiaryCurrentMode.SaveConfirmation;
	}

	/// <summary>
	/// Performs the action for ThisDiaryType on the page parsed from the slot name's last digit,
	/// then closes the dialog and unlocks the buttons. The selection is cleared, so the next Update
	/// finds nothing selected and re-selects the slot as StarSelected. The return to SaveSlots mode
	/// is deferred one frame.
	/// </summary>
	public void ConfirmedSaveDialog(GameObject SaveSlot) {

		AudioManager.AudioManagerInstant.Play("ButtonPressed");

		switch(ThisDiaryType) {
			case DiaryType.ONLY_SAVE:
			case DiaryType.SAVE_AND_UNLOCKS:
				GameManagerScript.Instant.SaveProgressData(int.Parse(SaveSlot.name.Substring(SaveSlot.name.Length - 1)));
				break;
			case DiaryType.ONLY_LOAD:
				GameManagerScript.Instant.LoadProgressData(int.Parse(SaveSlot.name.Substring(SaveSlot.name.Length - 1)));
				break;
			case DiaryType.ONLY_UNLOCKS:
				GameManagerScript.Instant.SaveProgressData(int.Parse(SaveSlot.name.Substring(SaveSlot.name.Length - 1)));
				break;
			case DiaryType.ONLY_NEW:

				GameManagerScript.Instant.StartNewGame(int.Parse(SaveSlot.name.Substring(SaveSlot.name.Length - 1)));
				break;
		}

		SaveSlot.transform.Find("ConfirmationDialogue").gameObject.SetActive(false);

		foreach(GameObject g in SaveSlots) {
			g.GetComponent<Button>().interactable = true;
			g.GetComponent<Button>().enabled = true;

			TabYume.transform.Find("YumeButton").GetComponent<Button>().interactable = true;
			TabNikki.transform.Find("NikkiButton").GetComponent<Button>().interactable = true;
		}

		StarSelected = SaveSlot;
		WaitForNextFrame = true;
		Es.SetSelectedGameObject(null);
		// The dialog's frame highlight is turned off explicitly, since the selection is cleared
		// rather than moved.
		SaveSlot.transform.Find("ConfirmationDialogue").Find("NoButton").Find("FrameSelection").gameObject.SetActive(false);
		SetNextDiaryMode(DiaryCurrentMode.SaveSlots);
	}

	/// <summary>
	/// Closes the dialog without acting. It asks the game manager to update the slot menu info,
	/// because SetSaveSlotSaveDialogText replaced this slot's title and blanked its detail fields.
	/// Focus and mode are restored in the same way as in ConfirmedSaveDialog.
	/// </summary>
	public void CancelSaveDialog(GameObject SaveSlot) {

		AudioManager.AudioManagerInstant.Play("ButtonCancel");

		SaveSlot.transform.Find("ConfirmationDialogue").gameObject.SetActive(false);
		GameManagerScript.Instant.UpdateSaveSlotMenuInfo();

		foreach(GameObject g in SaveSlots) {
			g.GetComponent<Button>().interactable = true;
			g.GetComponent<Button>().enabled = true;

			TabYume.transform.Find("YumeButton").GetComponent<Button>().interactable = true;
			TabNikki.transform.Find("NikkiButton").GetComponent<Button>().interactable = true;
		}

		StarSelected = SaveSlot;
		WaitForNextFrame = true;
		Es.SetSelectedGameObject(null);
		SaveSlot.transform.Find("ConfirmationDialogue").Find("NoButton").Find("FrameSelection").gameObject.SetActive(false);
		SetNextDiaryMode(DiaryCurrentMode.SaveSlots);
	}

	/// <summary>
	/// After the delay, plays the close sound and fades the music linearly from 1 to 0. Example:
	/// with MusicFadeOutDuration 1, the volume is about 0.5 after half a second. Both the wait and
	/// the fade use scaled time, so they stall while Time.timeScale is 0.
	/// </summary>
	IEnumerator StopMusicAndPlayCloseSoundAfterDelay(float delay) {
		yield return new WaitForSeconds(delay);

		CloseDiarySound.Play();

		float time = 0;

		while(time < MusicFadeOutDuration) {
			time += Time.deltaTime;
			DiaryMusic.volume = Mathf.Lerp(1.0f, 0.0f, time/MusicFadeOutDuration);
			yield return null;
		}
		DiaryMusic.Stop();
		PlayDeathAudio.PlayDeathAudioInstance.End();
	}

	/// <summary>
	/// Starts closing unless a close or an animation is already under way. Both sit animations jump
	/// to the closing point, and a tiny Animator.Update applies that pose immediately. The close
	/// sound and music fade are started only when the diary objects animator was found.
	/// </summary>
	public void CloseDiary() {
		if(closingDiary || playingMadotsukiAnimation) {
			return;
		}

		closingDiary = true;
		playingMadotsukiAnimation = true;

		if(playerAnimator != null)
		{
			playerAnimator.Play ("SitDiary", 0, AnimationTimeToStartWhenClosing);
			playerAnimator.Update(0.001f);
		}
		if(diaryObjsAnimator != null) {
			diaryObjsAnimator.Play ("Madotsuki_SitDiaryObjects", 0, AnimationTimeToStartWhenClosing);
			diaryObjsAnimator.Update(0.001f);
			StartCoroutine(StopMusicAndPlayCloseSoundAfterDelay(DelayForCloseSound));
		}

		ShowDiary(false);
		// Circle-only closing restores time so the mask and the return animation can run. With
		// blur, time stays frozen until FinishedFadeBlur. With neither, the menu closes
		// immediately.
		if(ShowCircleAnimations && !ShowFadeBlurAnimations) {
			Time.timeScale = originalTimeScale;
			CircleMask.StartOutAnimation();
		} else if (ShowFadeBlurAnimations) {
			CircleMask.StartOutAnimation();
			DiaryBackgroundBlur.StartBlurAnimation(DiaryBackgroundBlurAnimation.AnimationDirection.OUT);
		} else {
			FinishAndDisable();
		}
	}

	/// <summary>
	/// Called when the closing blur finishes. With circle animations, time is resumed so the
	/// already started circle mask can finish and lead to FinishedCircleMaskOut; otherwise the menu
	/// closes at once.
	/// </summary>
	public void FinishedFadeBlur() {
		if(ShowCircleAnimations) {
			Time.timeScale = originalTimeScale;
		} else {
			FinishAndDisable();
		}
	}

	/// <summary>
	/// Deactivating this object runs OnDisable, which restores the saved time scale.
	/// </summary>
	public void FinishAndDisable() {
		if(ObjectToReenableWhenClosing != null) {
			ObjectToReenableWhenClosing.SetActive(true);
		}
		gameObject.SetActive(false);
	}


	/// <summary>
	/// Called when the closing circle mask finishes; the coroutine returns control to the player
	/// and then deactivates the diary.
	/// </summary>
	public void FinishedCircleMaskOut() {
		StartCoroutine(FinishAnimationAndReturn());
	}
}
