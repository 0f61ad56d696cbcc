/*
 * Runs the pop-up that shows an obtained item's name and icon while game time is frozen. Static
 * SetAndShow starts a coroutine on the game manager. That coroutine waits for other menus to
 * close, picks the text and the item to display, stores them in static fields, sets timeScale to 0
 * and raises ShowItemUnlockedCanvas. This instance's Update consumes that flag and opens the
 * panel. After TimeBeforePopUpExit unscaled seconds, Interaction is set; from then on any input or
 * a knife press closes the panel and restores time scale, animator update mode and
 * post-processing. Awake copies scene references into statics so the static methods can reach
 * them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Timeline;

public class CanvasShow : MonoBehaviour
{
	public GameSettings gameSettings;
	/// <summary>
	/// Static copy made in Awake so the static coroutine can read the current language.
	/// </summary>
	private static GameSettings gameSettingsRef;

	public float TimeBeforePopUpExit = 1;
	public float TextSizeMultiplier = 1;

	/// <summary>
	/// Time.time at which FastShowImageAndText last turned on; Update refreshes it every frame
	/// while the flag is off.
	/// </summary>
	private float FSITtimer;

	[HideInInspector]
	public static CameraBehaviour CameraForShowItem;
	public static bool ShowItemUnlockedCanvas = false;
	public static string UnlockedCanvasItemName;
	public static Sprite UnlockedCanvasItemSprite;

	public static Font UnlockedCanvasFont;
	private static int UnlockedCanvasFontSize = 60;

	/// <summary>
	/// Time scale restored when the pop-up closes; SetAndShowCoroutine captures it just before
	/// freezing time.
	/// </summary>
	private static float originalTimeScale = 1.0f;
	/// <summary>
	/// Set for each request by SetAndShow; the coroutine resets it to true after its wait, so
	/// passing false affects only that one request.
	/// </summary>
	private static bool waitForOtherMenusToClose = true;

	public static bool FastShowImageAndText = false;

	private Text description;

	public Text gettoText, gettoArtText, gettoArt2Text;

	private static Text gettoTextRef, gettoArtRef, gettoArt2Ref;

	private SetTextLanguage gettoTextLanguages;
	private static SetTextLanguage gettoTextLanguagesRef;
	private SetTextLanguage gettoTextArtLanguages;
	private static SetTextLanguage gettoTextArtLanguagesRef;
	private SetTextLanguage gettoTextArt2Languages;
	private static SetTextLanguage gettoTextArt2LanguagesRef;

	private Image itemImage;

	private GameObject m_ShowPanel;


	private static AnimatorUpdateMode originalUpdateMode;
	private static Animator playerAnim;

	[HideInInspector]
	public static bool Interaction = false;
	/// <summary>
	/// Set by DisableKnife when the knife is pressed while the panel is open; this closes the
	/// pop-up the same way any other input does.
	/// </summary>
	private bool InteractionExit = false;

	public Sprite ArtRewardIcon;
	/// <summary>
	/// Lets a SetAndShowCoroutine that is still waiting for menus give up; SetAndShow clears it at
	/// the start of each new request.
	/// </summary>
	public static bool PlayerQuit = false;
	protected static Sprite ArtRewardIconStatic;


	/// <summary>
	/// Expects child 0 to contain children named Name and ShowObject, and expects all three
	/// gettoText fields to be assigned, each with a SetTextLanguage.
	/// </summary>
	void Awake()
	{
		description = this.transform.GetChild(0).Find("Name").GetComponent<Text>();
		itemImage = this.transform.GetChild(0).Find("ShowObject").GetComponent<Image>();

		gettoTextRef = gettoText;
		gettoArtRef = gettoArtText;
		gettoArt2Ref = gettoArt2Text;
		gettoTextLanguages = gettoText.GetComponent<SetTextLanguage>();
		gettoTextLanguagesRef = gettoTextLanguages;
		gettoTextArtLanguages = gettoArtText.GetComponent<SetTextLanguage>();
		gettoTextArtLanguagesRef = gettoTextArtLanguages;
		gettoTextArt2Languages = gettoArt2Text.GetComponent<SetTextLanguage>();
		gettoTextArt2LanguagesRef = gettoTextArt2Languages;

		m_ShowPanel = this.transform.GetChild(0).gameObject;

		gameSettingsRef = gameSettings;
	}

	private void Start()
	{
		// Each of these three lines repeats the lookup for the current language, so each needs a
		// translation whose LanguageName matches it.
		gettoText.font = Array.Find(gettoTextLanguages.Translations, lang => lang.LanguageName == gameSettings.CurrentLanguage).RelatedFont;
		gettoText.fontSize = Array.Find(gettoTextLanguages.Translations, lang => lang.LanguageName == gameSettings.CurrentLanguage).RelatedSize;
		gettoText.text = Array.Find(gettoTextLanguages.Translations, lang => lang.LanguageName == gameSettings.CurrentLanguage).RelatedText;

		ArtRewardIconStatic = ArtRewardIcon;
	}

	void Update()
	{
		// Handles each request once: the flag is cleared below. DisableKnife and WaitForItemShow
		// then run alongside the open panel.
		if (ShowItemUnlockedCanvas)
		{
			description.font = UnlockedCanvasFont;
			description.text = UnlockedCanvasItemName;
			// The stored size is scaled per canvas; for example 60 with a multiplier of 1.5 gives
			// 90.
			description.fontSize = (int) (UnlockedCanvasFontSize * TextSizeMultiplier);
			itemImage.sprite = UnlockedCanvasItemSprite;
			m_ShowPanel.SetActive(true);
			InputManager.ResetInputs();
			StartCoroutine(DisableKnife());

			ShowItemUnlockedCanvas = false;
			InputManager.SkipCurrentJump = true;

			StartCoroutine(WaitForItemShow());

		}
		else if (Interaction)
		{
			// Interaction is only set by WaitForItemShow, so input during the first
			// TimeBeforePopUpExit seconds cannot close the pop-up.
			if (InputManager.Any || InteractionExit)
			{
				Interaction = InteractionExit = false;

				Time.timeScale = originalTimeScale;

				InputManager.ResetInputs();

				if (CameraForShowItem != null)
				{
					CameraForShowItem.ItemBackPostPro();
				}

				GameManagerScript.Instant.ItemFadeImage.gameObject.SetActive(false);

				if (CanvasManager.Instance != null)
				{
					CanvasManager.Instance.SetOtherPopupOpen(false);
				}

				m_ShowPanel.SetActive(false);

				InputManager.SkipCurrentJump = true;

				if (playerAnim != null)
				{
					playerAnim.updateMode = originalUpdateMode;
				}
			}
		}

		// Shows the name and sprite for ten seconds of scaled time measured from FSITtimer.
		// Time.time stops at timeScale 0, so this countdown pauses while time is frozen.
		if (FastShowImageAndText)
		{
			if (Time.time - FSITtimer >= 10) // Generic Timer
			{
				m_ShowPanel.SetActive(false);
				FastShowImageAndText = false;
			}
			else
			{
				description.text = UnlockedCanvasItemName;
				itemImage.sprite = UnlockedCanvasItemSprite;
				m_ShowPanel.SetActive(true);
			}

		}
		else
			FSITtimer = Time.time; // Generic Timer
	}

	/// <summary>
	/// A forceOriginalTimeScale below -0.001, as with the default -1, means the current timeScale
	/// is restored on close; otherwise the given value is restored. The coroutine runs on the game
	/// manager, so it keeps running even if this component is inactive.
	/// </summary>
	public static void SetAndShow(Item itemToShow, CameraBehaviour cam, InventoryItemList inventoryList, float forceOriginalTimeScale = -1, bool WaitForOtherMenusToClose = true)
	{
		if (PlayerQuit)
			PlayerQuit = false;
		waitForOtherMenusToClose = WaitForOtherMenusToClose;
		GameManagerScript.Instant.StartCoroutine(SetAndShowCoroutine(itemToShow, cam, inventoryList, forceOriginalTimeScale));
	}

	private static IEnumerator SetAndShowCoroutine(Item itemToShow, CameraBehaviour cam, InventoryItemList inventoryList, float forceOriginalTimeScale = -1)
	{
		// Polls every frame until no menu is open, leaving early if PlayerQuit is raised.
		if (waitForOtherMenusToClose)
		{
			while (GameManagerScript.Instant.IsMenuOpen())
			{
				if (PlayerQuit)
					yield break;

				yield return null;
			}
		}

		waitForOtherMenusToClose = true;

		if (PlayerQuit)
			yield break;

		AudioManager.AudioManagerInstant.Play("GetItem");

		// Jellyfish items only play the sound: no pop-up opens and time is not frozen.
		if (itemToShow.Category == Item.ItemCategory.Jellyfish)
		{
			yield break; // nothing
		}
		else
		{
			if (gettoTextRef != null)
			{
				// Art items hide the plain text and show the second art text. Effects show the
				// plain text filled with the effect description. Other items hide both texts.
				if (itemToShow.Category == Item.ItemCategory.Art)
				{
					Debug.Log("Showing Art Reward item.");

					gettoTextRef.gameObject.SetActive(false);
					gettoArt2Ref.gameObject.SetActive(true);
				}
				else if (itemToShow.Category == Item.ItemCategory.Effects)
				{
					Debug.Log("Showing effect.");

					gettoTextRef.gameObject.SetActive(true);
					gettoArt2Ref.gameObject.SetActive(false);

					gettoTextRef.font = Array.Find(itemToShow.DescriptionLanguages, lang => lang.LanguageName == gameSettingsRef.CurrentLanguage).RelatedFont;
					gettoTextRef.fontSize = Array.Find(itemToShow.DescriptionLanguages, lang => lang.LanguageName == gameSettingsRef.CurrentLanguage).RelatedSize;
					gettoTextRef.text = InventoryItemsManager.GetEffectDescriptionText(itemToShow);
				}
				else
				{
					Debug.Log("Showing normal item.");

					gettoTextRef.gameObject.SetActive(false);
					gettoArt2Ref.gameObject.SetActive(false);
				}
			}
			else
			{
				Debug.LogWarning("Warning, there is no CanvasShow instance in the current scene.");
			}


			// Switches the player's first-child Animator to unscaled time so it keeps animating at
			// timeScale 0; Update puts the saved mode back on close.
			GameObject player = GameObject.FindGameObjectWithTag("Player");
			playerAnim = null;
			if (player != null)
			{
				Transform auxAnim = player.transform.GetChild(0);
				if (auxAnim != null)
				{
					playerAnim = auxAnim.GetComponent<Animator>();
					if (playerAnim != null)
					{
						originalUpdateMode = playerAnim.updateMode;
						playerAnim.updateMode = AnimatorUpdateMode.UnscaledTime;
					}
				}
			}

			CameraForShowItem = cam;
			Item itemToGet = itemToShow;
			// Counts obtained items with the same name length that match in every character but
			// the last. It then walks that count minus one NextItem links from FirstItem. For
			// example, with Key1 and Key2 obtained, the count is 2 and itemToGet becomes
			// FirstItem.NextItem.
			if (itemToShow.canBeCombined)
			{
				int numberOfParts = 0;
				itemToGet = itemToShow.FirstItem;
				foreach (Item obtainederItem in inventoryList.ObtainedItemList)
				{
					if (itemToShow.ItemName.Length != obtainederItem.ItemName.Length)
						continue;
					if (obtainederItem.ItemName.Substring(0, obtainederItem.ItemName.Length - 1) == itemToShow.ItemName.Substring(0, obtainederItem.ItemName.Length - 1))
					{
						numberOfParts++;
					}
				}
				for (int i = 1; i < numberOfParts; i++)
				{
					itemToGet = itemToGet.NextItem;
				}

				// Photo and Glyph parts show the requested item itself instead of the counted
				// part. A Photo whose obtained count equals Parts also unlocks the
				// complete-picture school event.
				if (itemToGet.ItemName.Contains("Photo"))
				{
					itemToGet = itemToShow;
					if (numberOfParts == itemToGet.Parts)
						GameManagerScript.Instant.UnlockEvent(DreamUnlockables.SchoolEvent.SCHOOL_COMPLETE_PICTURE, true);
				}

				if (itemToGet.ItemName.Contains("Glyph"))
				{
					itemToGet = itemToShow;
				}
			}

			// Falls back to the English name when the current language has no entry.
			Language currentLanguage = Array.Find(itemToGet.NameLanguages, lang => lang.LanguageName == gameSettingsRef.CurrentLanguage);

			if (currentLanguage == null)
			{
				currentLanguage = Array.Find(itemToGet.NameLanguages, lang => lang.LanguageName == "English");
			}

			UnlockedCanvasItemName = currentLanguage.RelatedText;
			UnlockedCanvasItemSprite = itemToShow.Category == Item.ItemCategory.Art
				? ArtRewardIconStatic
				: itemToGet.ItemIcon;
			UnlockedCanvasFont = currentLanguage.RelatedFont;
			UnlockedCanvasFontSize = currentLanguage.RelatedSize;
			ShowItemUnlockedCanvas = true;

			// The -0.001 threshold lets 0 and positive values through as forced values, while the
			// default -1 falls back to the current timeScale.
			originalTimeScale = (forceOriginalTimeScale < -0.001) ? Time.timeScale : forceOriginalTimeScale;

			Time.timeScale = 0;

			if (CanvasManager.Instance != null)
			{
				CanvasManager.Instance.SetOtherPopupOpen(true);
			}

			cam.ItemPostPro();
			InputManager.SkipCurrentJump = true;

			GameManagerScript.Instant.ItemFadeImage.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Requests the pop-up through the same Update path with only a name and sprite: time is not
	/// frozen, and the font and size stay at whatever the last request stored.
	/// </summary>
	public static void FastShow(string name, Sprite sprite)
	{
		UnlockedCanvasItemName = name;
		UnlockedCanvasItemSprite = sprite;
		ShowItemUnlockedCanvas = true;
	}

	/// <summary>
	/// Blocks input for sec seconds of scaled time, then requests the pop-up and deactivates
	/// ToDeactive; the caller has to start it as a coroutine.
	/// </summary>
	public static IEnumerator WaitToShowItem(GameObject ToDeactive, float sec, Item itemToShow, CameraBehaviour cam, InventoryItemList inv)
	{
		InputManager.DeactiveInputs = true;

		InputManager.ResetInputs();
		yield return new WaitForSeconds(sec);

		SetAndShow(itemToShow, cam, inv);

		if (ToDeactive != null)
			ToDeactive.SetActive(false);
		InputManager.ResetInputs();

		InputManager.SkipCurrentJump = true;
		InputManager.DeactiveInputs = false;
	}

	/// <summary>
	/// Swallows the knife input from 0.2 real seconds after opening until one real second after the
	/// panel closes, turning a press during display into an exit request.
	/// </summary>
	private IEnumerator DisableKnife()
	{
		yield return new WaitForSecondsRealtime(0.2f);
		while (m_ShowPanel.activeSelf)
		{
			if (InputManager.Knife)
				InteractionExit = true;
			InputManager.Knife = false;
			yield return null;
		}
		float timer = Time.unscaledTime;
		while (Time.unscaledTime - timer < 1)
		{
			InputManager.Knife = false;
			yield return null;
		}
	}

	/// <summary>
	/// Uses unscaled time because timeScale is 0 while the pop-up is shown.
	/// </summary>
	private IEnumerator WaitForItemShow()
	{
		float m_Timer = Time.unscaledTime;
		while (Time.unscaledTime - m_Timer < TimeBeforePopUpExit)
		{
			yield return null;
		}

		InputManager.SkipCurrentJump = true;
		Interaction = true;
	}
}
