/*
 * Keeps the player's progress in memory: obtained effects, collectibles, jellyfish and art
 * rewards, unlocked and completed levels, per-level event bitmasks, diary page order and minigame
 * highscores. It writes that progress to five ObscuredPrefs save slots and reads it back, and it
 * applies audio, screen and language settings. Progress changes go through Add, Unlock, Lock and
 * Set methods, which rewrite the whole slot with SaveProgressData when saving is requested and
 * CurrentSaveSlot is non-zero. Scene changes go through LoadNewScene, which saves, records a short
 * scene history and runs SetSceneActiveOnLoad to fade, unload the old scene and load the new one
 * additively. Awake mutes the mixer and initialises the unlockables before Start grants defaults
 * and applies the stored settings. Fades, input blocking and menu panels are shared state driven
 * by coroutines and static InputManager flags.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using System;
using UnityEngine.UI;
using UnityEngine.Audio;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine.EventSystems;

/// <summary>
/// Other scripts reach the single instance through the static Instant property rather than holding
/// their own reference.
/// </summary>
public class GameManagerScript : MonoBehaviour 
{
	#region singleton
	/// <summary>
	/// Cached instance. Awake assigns it directly, and Instant searches the scene only while it is
	/// unset or its object has been destroyed, because Unity's bool conversion treats a destroyed
	/// object as false.
	/// </summary>
	private static GameManagerScript m_managerScript ;
	/// <summary>
	/// Resolves the manager with FindObjectOfType on first access. If none exists, it logs an error
	/// and returns null, so callers in a scene without the manager get null.
	/// </summary>
	public static GameManagerScript Instant {
		get {
			if (!m_managerScript) {
				m_managerScript = FindObjectOfType(typeof(GameManagerScript)) as GameManagerScript;
				
				if (!m_managerScript) {
					Debug.LogError("There needs to be one active GameManager script on a GameObject in your scene.");
				}
			}

			return m_managerScript;
		}
	}
	#endregion

    /// <summary>
    /// Event-system input module whose axis and button names are rewritten per language and
    /// controller type. The input getters at the end read its button names, so they follow the same
    /// mapping.
    /// </summary>
    public StandaloneInputModule standaloneInputModule;
    public GameObject IntroMusic;

	/// <summary>
	/// Holds the live language, volumes and brightness. LoadDataAndSet fills it from ObscuredPrefs,
	/// and the Change and Adjust methods keep it in step with the stored keys.
	/// </summary>
	public GameSettings CurrentGameSettings;
	
	/// <summary>
	/// Each InventoryItemList pairs an AvailableItemList of every possible item with an
	/// ObtainedItemList of the ones held. Entries are added to the obtained list as the same Item
	/// instances found in the available list, so flags like hasBeenUsed are shared between the two.
	/// </summary>
	public InventoryItemList EffectsObtained;
	public InventoryItemList CollectiblesObtained;
	public InventoryItemList JellyfishObtained;
    public InventoryItemList ArtRewardsObtained;

	/// <summary>
	/// One entry per level, each holding that level's unlocked events as a bitmask. The bitmask is
	/// saved as a uint under the level name followed by the slot number.
	/// </summary>
	public List<DreamUnlockables> DreamUnlockablesObtained ;
    /// <summary>
    /// Levels the player may enter. They are saved per slot as a comma-separated list of enum
    /// values.
    /// </summary>
    public List<DreamUnlockables.DreamLevel> UnlockedLevels;
    /// <summary>
    /// Added back to UnlockedLevels on every load of a slot that has an unlocked-levels key,
    /// whatever that slot stored.
    /// </summary>
    public List<DreamUnlockables.DreamLevel> SaveIndependentUnlockedLevels;
    /// <summary>
    /// Completed levels. Their saved form is what GetCompletedLevels counts for a slot's dreams
    /// percentage.
    /// </summary>
    public List<DreamUnlockables.DreamLevel> CompletedLevels;

    /// <summary>
    /// Multiplier on ColorSpeed for the scene-transition fade. With the default 0.5 and a speed
    /// modifier of 1, each frame changes the fade alpha by 0.001 × 0.5 = 0.0005.
    /// </summary>
    [UnityEngine.Range(0f, 1f)]
    public float SceneLoadFadeSpeed = 0.5f;
    
    /// <summary>
    /// Name of the scene being shown. SetStartActive loads it at startup, and LoadNewScene pushes
    /// it into LastScenes before replacing it.
    /// </summary>
    public string CurrentSceneName = "MainMenuBackGround";

    /// <summary>
    /// Both mixers expose MasterVol, MusicVol and SFXVol in decibels. MixerJustForDead is optional,
    /// and every write to it here is null-checked.
    /// </summary>
    public AudioMixer Mixer, MixerJustForDead;
	/// <summary>
	/// Enabled only between unloading the old scene and loading the new one, so an audio listener
	/// exists during that gap.
	/// </summary>
	public AudioListener DummyAudioListener;

	/// <summary>
	/// Linear volume defaults used when no stored value exists; 1 maps to 0 dB through
	/// LinearToDecibel.
	/// </summary>
	private float DefaultMasterVolume = 1f;
	private float DefaultSFXVolume = 1f;
	private float DefaultMusicVolume = 1f;
	private float DefaultBrightness = 0.5f;

	// Don't increase the color step, passing through 0 gives some color artifacts
    public Color ColorSpeed = new Color(0.001f, 0.001f, 0.001f, 0.001f);

	private bool isApplicationOnLoad = true;

    /// <summary>
    /// Cap on the LastScenes history. With 4, the fifth push drops the oldest name.
    /// </summary>
    public int LastScenesMaxSize = 4;

    /// <summary>
    /// Denominator of the dreams percentage. Awake sets it to 7 regardless of how many DreamLevel
    /// names exist.
    /// </summary>
    public int TotalNumberOfLevels;
    /// <summary>
    /// All DreamLevel enum names, filled in Awake.
    /// </summary>
    public string[] AllLevels;

    /// <summary>
    /// The options-menu sliders mirror the in-game ones. The Adjust methods keep both sets at the
    /// same value and ignore exceptions thrown by unassigned sliders.
    /// </summary>
    public Slider SliderMasterVolume;
    public Slider SliderMusicVolume;
    public Slider SliderSFXVolume;
    public Slider SliderBrightness;

    public Slider SliderMasterVolumeInGame;
    public Slider SliderMusicVolumeInGame;
    public Slider SliderSFXVolumeInGame;
    public Slider SliderBrightnessInGame;
    
	/// <summary>
	/// Full-screen overlay whose alpha drives scene-transition fades and the plain FadeIn and
	/// FadeOut. CustomFadeImage is used instead when a custom sprite is requested.
	/// </summary>
	public Image FadeImage;
    public Image CustomFadeImage;
    public Image ItemFadeImage;
	/// <summary>
	/// Slots are numbered 1 to TotalSaveSlots. A CurrentSaveSlot of 0 means no slot is selected,
	/// and the save paths that check for it skip saving and log an error.
	/// </summary>
	public const int TotalSaveSlots = 5;
    [UnityEngine.Range(1, TotalSaveSlots)]
    public int CurrentSaveSlot = 1;
    /// <summary>
    /// Cleared whenever Room is entered from any scene other than Street_Intro.
    /// </summary>
    public bool ShowTitleOnRoom;
    /// <summary>
    /// Chance that a load of Room Dream Version loads TheRoom instead. With 0.01, Random.Range(0,
    /// 100) must fall below 0.01 × 100 = 1, which gives a 1% chance.
    /// </summary>
    [UnityEngine.Range(0f, 1f)]
    public float TheRoomProbability = 0.01f;

    /// <summary>
    /// Must contain Diary/Slot1 to Slot5, each with a Text child. These are looked up by name every
    /// time a slot summary is refreshed.
    /// </summary>
    public GameObject MainMenuPannel;
    public GameObject ResumeButton;
    public GameObject LoadingImage;
    /// <summary>
    /// Must contain an Unlockables child holding a DiaryUnlockablesPageSet, which any save or load
    /// needs. It also needs Diary/SlotN children with Title, Effects, Collectibles, Dreams and
    /// Empty texts, and an InGameDiaryMenu that supplies per-language font sizes.
    /// </summary>
    public GameObject InGameDiaryPanel;
    public GameObject CurrentCollectiblesInventoryPanel;
    public GameObject CartridgeSelectionPanel;
    public GameObject CombineMiniGame;
    public GameObject ArtUnlockedText;
    public PinchCircleMaskTimer PinchCircleMask;
    public UboaVignetteController UboaVignette;

    /// <summary>
    /// Supplies translated labels, the ordered language names and one font per language. The
    /// position of the current language in languageNames selects both the font and the font size.
    /// </summary>
    public TranslationsSettings TranslationsSettingsAsset;

    [Header("Item get Text color")]
    public Color DefaultItemGetTextColorText;
    /// <summary>
    /// Set by SetItemGetTextColor so that the next scene transition restores
    /// DefaultItemGetTextColorText.
    /// </summary>
    bool ItemGetTextModified = false;
    public Text ItemGetTextName;
    public Text ItemGetTextDescription;

    /// <summary>
    /// The three default lists are granted without saving at startup and again every time
    /// ResetCurrentGameData runs.
    /// </summary>
    public List<Item> DefaultUnlockedItems;
    public List<DreamUnlockables.DreamLevel> DefaultUnlockedLevels;
    public List<DreamUnlockableEntry> DefaultDiaryUnlockables;
    public bool EnableMainMenuBG;
    private string DefaultLanguage;
    private string CurrentPlatform;
    /// <summary>
    /// Applied to Application.targetFrameRate in Start.
    /// </summary>
    [SerializeField]
    private int TargetFramerate = 10;

    /// <summary>
    /// Created in Start. The spawn-info methods other than GetSavedPlayerSpawnInfo use it without a
    /// null check, so they need Start to have run first.
    /// </summary>
    private PlayerSpawnHandler SpawnHandler;
    /// <summary>
    /// Previous scene names, most recent first, created on the first scene load.
    /// </summary>
    public LinkedList<string> LastScenes;
    /// <summary>
    /// Minigame highscores of the loaded slot. SaveProgressData writes them with the slot, and
    /// LoadProgressData reads them back.
    /// </summary>
    private int currentSlotNasuHighscore;
    private int currentSlotOniHighscore;
    private int currentSlotWitchHighscore;
    private bool fullscreen = true;
    private int resolutionIndex;
    /// <summary>
    /// Found in Start. Save, load and diary-page additions return early while it is missing.
    /// </summary>
    DiaryUnlockablesPageSet DiaryPageSet;
    public CanvasManager canvasManager;
	/// <summary>
	/// True while AdjustMasterVolumeInGame runs. An AdjustMasterVolume call made during that time
	/// leaves the main mixer alone, and both methods clear the flag when they finish.
	/// </summary>
	private bool dontUpdateMasterMixer = false;

	#region SCENE_TYPES
	/// <summary>
	/// NoFadeNoLoad and YesFadeNoLoad are set by SetNoFadeNoLoad for one load, and
	/// AlreadyLoadingScene makes overlapping loads be refused. FadingIn and FadingOut let the two
	/// fade coroutines cancel each other. SetSceneActiveOnLoad clears the first three when it
	/// completes.
	/// </summary>
	bool NoFadeNoLoad = false,
		 YesFadeNoLoad = false,
		 AlreadyLoadingScene = false,
		 FadingIn = false,
		 FadingOut = false;
	#endregion

    /// <summary>
    /// Recolours the item-get name and description. The colour lasts until the next scene
    /// transition, which restores the default.
    /// </summary>
    public void SetItemGetTextColor(Color newColor)
    {
        ItemGetTextName.color = newColor;
        ItemGetTextDescription.color = newColor;
        ItemGetTextModified = true;
    }

    /// <summary>
    /// Mutes the master bus at -80 dB so nothing is heard before LoadDataAndSet applies the saved
    /// volume. It then registers the instance and resolves the system language.
    /// </summary>
    void Awake()
    {
        Mixer.SetFloat("MasterVol", -80f);
        if (MixerJustForDead != null) 
            MixerJustForDead.SetFloat("MasterVol", -80f);
        m_managerScript = gameObject.GetComponent<GameManagerScript>();
        SetUp();
        // Re-initialises each level's unlockables from its own level and bitmask before any slot
        // is read.
        foreach (DreamUnlockables dreamUnlockable in DreamUnlockablesObtained)
        {
            dreamUnlockable.Init(dreamUnlockable.Level, dreamUnlockable.BitMask);
        }
        AllLevels = Enum.GetNames(typeof(DreamUnlockables.DreamLevel));
        TotalNumberOfLevels = 7;
        // The starting scene is loaded here only when the persistent scene is the active one;
        // otherwise nothing is loaded.
        if (SceneManager.GetActiveScene().name == "PersistentScene") {
			StartCoroutine (SetStartActive(CurrentSceneName));
        }
    }
    
    /// <summary>
    /// Sets up references, grants the default unlocks and applies the stored settings. It then maps
    /// menu navigation to input axis names according to the language and controller type.
    /// </summary>
    void Start()
    {
        if (canvasManager == null)
            canvasManager = FindObjectOfType<CanvasManager>();
        SpawnHandler = new PlayerSpawnHandler();
        if (InGameDiaryPanel != null)
    	{
    		// SaveProgressData and LoadProgressData both return early when this page set isn't
    		// found.
    		DiaryPageSet = InGameDiaryPanel.transform.Find("Unlockables").GetComponent<DiaryUnlockablesPageSet>();
    	}
        else 
        {
    		Debug.LogError("In Game Diary was not found.");
        }

        // Defaults are added without saving; UnlockDefaultStuff afterwards records only the
        // last-used slot number.
        UnlockDefaultStuff(false);

        LoadDataAndSet();

        // Replaces whatever frame-rate cap was set before Start ran.
        Application.targetFrameRate = TargetFramerate;

        // Japanese uses its own submit and cancel button names, and PS4 controllers get their own
        // axis and button names in both language branches. If the field is unassigned, the first
        // StandaloneInputModule found in the scene is changed instead. A failure is logged rather
        // than thrown.
        if (CurrentGameSettings.CurrentLanguage == "日本語")
        {
            try
            {
                if (standaloneInputModule != null)
                    switch (InputManager.CurrentControllerType)
                    {
                        case InputManager.ControllerTypes.PS4:
                            {
                                standaloneInputModule.horizontalAxis = "MainMenuXAxisPS4";
                                standaloneInputModule.verticalAxis = "MainMenuYAxisPS4";
                                standaloneInputModule.cancelButton = "MenuCancelJapanesePS4";
                                standaloneInputModule.submitButton = "MenuSubmitJapanesePS4";
                                break;
                            }
                        default:
                            {
                                standaloneInputModule.horizontalAxis = "MainMenuXAxis";
                                standaloneInputModule.verticalAxis = "MainMenuYAxis";
                                standaloneInputModule.cancelButton = "MenuCancelJapanese";
                                standaloneInputModule.submitButton = "MenuSubmitJapanese";
                                break;
                            }
                    }
                else
                {
                    StandaloneInputModule s = FindObjectOfType<StandaloneInputModule>();

                    switch (InputManager.CurrentControllerType)
                    {
                        case InputManager.ControllerTypes.PS4:
                        {
                            s.horizontalAxis = "MainMenuXAxisPS4";
                            s.verticalAxis = "MainMenuYAxisPS4";
                            s.cancelButton = "MenuCancelJapanesePS4";
                            s.submitButton = "MenuSubmitJapanesePS4";
                            break;
                        }
                        default:
                        {
                            s.horizontalAxis = "MainMenuXAxis";
                            s.verticalAxis = "MainMenuYAxis";
                            s.cancelButton = "MenuCancelJapanese";
                            s.submitButton = "MenuSubmitJapanese";
                            break;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Debug.LogError("Couldn't set input in StandaloneInputModule according to selected Japanese language." + e);
            }
        }
        else
        {
            try
            {
                if (standaloneInputModule != null)
                {
                    switch (InputManager.CurrentControllerType)
                    {
                        case InputManager.ControllerTypes.PS4:
                            {
                                standaloneInputModule.horizontalAxis = "MainMenuXAxisPS4";
                                standaloneInputModule.verticalAxis = "MainMenuYAxisPS4";
                                standaloneInputModule.cancelButton = "MenuCancelPS4";
                                standaloneInputModule.submitButton = "MenuSubmitPS4";
                                break;
                            }
                        default:
                            {
                                standaloneInputModule.horizontalAxis = "MainMenuXAxis";
                                standaloneInputModule.verticalAxis = "MainMenuYAxis";
                                standaloneInputModule.cancelButton = "MenuCancel";
                                standaloneInputModule.submitButton = "MenuSubmit";
                                break;
                            }
                    }
                }
                else
                {
                    StandaloneInputModule s = FindObjectOfType<StandaloneInputModule>();

                    switch (InputManager.CurrentControllerType)
                    {
                        case InputManager.ControllerTypes.PS4:
                            {
                                s.horizontalAxis = "MainMenuXAxisPS4";
                                s.verticalAxis = "MainMenuYAxisPS4";
                                s.cancelButton = "MenuCancelPS4";
                                s.submitButton = "MenuSubmitPS4";
                                break;
                            }
                        default:
                            {
                                s.horizontalAxis = "MainMenuXAxis";
                                s.verticalAxis = "MainMenuYAxis";
                                s.cancelButton = "MenuCancel";
                                s.submitButton = "MenuSubmit";
                                break;
                            }
                    }
                }
            }
            catch (Exception e)
            {
                Debug.LogError("Couldn't set input in StandaloneInputModule according to selected non-Japanese language." + e);
            }
        }
    }

    void OnApplicationQuit()
    {
        UpdateData();
    }
      
    /// <summary>
    /// Converts the system language to a language name: Japanese and Italian map to their own names
    /// and every other language falls back to English. It also records the platform name.
    /// </summary>
    void SetUp()
    {
        DefaultLanguage = Application.systemLanguage.ToString();
        switch(DefaultLanguage)
        {
        case "Japanese":
            DefaultLanguage = "日本語";
            break;
		case "Italian":
            DefaultLanguage = "Italiano";
            break;
		default:
			DefaultLanguage = "English";
			break;
		}
		CurrentPlatform = Application.platform.ToString();
    }


    /// <summary>
    /// Writes one slot's summary to both the main-menu diary and the in-game diary, and does
    /// nothing if either panel is missing. The main-menu text is the translated page label and slot
    /// number on the first line, then effects, collectibles and dreams separated by tabs on the
    /// second.
    /// </summary>
    void SetSaveSlotText(int slot, string effects, string collectibles, string dreams)
    {
    	if (MainMenuPannel == null || InGameDiaryPanel == null) return;
		string page = TranslationsSettingsAsset.GetTranslatedValue(CurrentGameSettings.CurrentLanguage, "Page");

		// If the current language is missing from languageNames, FindIndex returns -1 and the font
		// lookups below throw.
		int langIndex = TranslationsSettingsAsset.languageNames.FindIndex(l => l == Instant.CurrentGameSettings.CurrentLanguage);

        Text mainMenuSlotText = MainMenuPannel.transform.Find("Diary").Find("Slot" + slot.ToString()).Find("Text").GetComponent<Text>();
        mainMenuSlotText.text = page + " " + slot + "\n" + effects + "\t" + collectibles + "\t" + dreams;
        mainMenuSlotText.font = TranslationsSettingsAsset.fonts[langIndex];
        mainMenuSlotText.fontSize = InGameDiaryPanel.GetComponent<InGameDiaryMenu>().fontSizes[langIndex];

        Text slotTitleText = InGameDiaryPanel.transform.Find("Diary").Find("Slot" + slot.ToString()).Find("Title").GetComponent<Text>();
        slotTitleText.text = page + " " + slot;
        slotTitleText.font = TranslationsSettingsAsset.fonts[langIndex];
        slotTitleText.fontSize = InGameDiaryPanel.GetComponent<InGameDiaryMenu>().fontSizes[langIndex];

        Text slotEffectsText = InGameDiaryPanel.transform.Find("Diary").Find("Slot" + slot.ToString()).Find("Effects").GetComponent<Text>();
        slotEffectsText.text = effects;
        slotEffectsText.font = TranslationsSettingsAsset.fonts[langIndex];
        slotEffectsText.fontSize = InGameDiaryPanel.GetComponent<InGameDiaryMenu>().fontSizes[langIndex];
        Text slotCollectiblesText = InGameDiaryPanel.transform.Find("Diary").Find("Slot" + slot.ToString()).Find("Collectibles").GetComponent<Text>();
        slotCollectiblesText.text = collectibles;
        slotCollectiblesText.font = TranslationsSettingsAsset.fonts[langIndex];
        slotCollectiblesText.fontSize = InGameDiaryPanel.GetComponent<InGameDiaryMenu>().fontSizes[langIndex];
        Text slotDreamsText = InGameDiaryPanel.transform.Find("Diary").Find("Slot" + slot.ToString()).Find("Dreams").GetComponent<Text>();
        slotDreamsText.text = dreams;
        slotDreamsText.font = TranslationsSettingsAsset.fonts[langIndex];
        slotDreamsText.fontSize = InGameDiaryPanel.GetComponent<InGameDiaryMenu>().fontSizes[langIndex];

        // Clearing Empty hides the placeholder that SetSaveSlotEmptyText shows for an unused slot.
        InGameDiaryPanel.transform.Find("Diary").Find("Slot" + slot.ToString()).Find("Empty").GetComponent<Text>().text = string.Empty;
    }

    /// <summary>
    /// Shows the dash placeholder for an unused slot on both panels and blanks the in-game title
    /// and detail texts, using the current language's font and size.
    /// </summary>
    void SetSaveSlotEmptyText(int slot)
    {
    	if (MainMenuPannel == null || InGameDiaryPanel == null) return;
		int langIndex = TranslationsSettingsAsset.languageNames.FindIndex(l => l == Instant.CurrentGameSettings.CurrentLanguage);
        MainMenuPannel.transform.Find("Diary").Find("Slot" + slot.ToString()).Find("Text").GetComponent<Text>().text = "- - / - - / - -";
        MainMenuPannel.transform.Find("Diary").Find("Slot" + slot.ToString()).Find("Text").GetComponent<Text>().font = TranslationsSettingsAsset.fonts[langIndex];
        MainMenuPannel.transform.Find("Diary").Find("Slot" + slot.ToString()).Find("Text").GetComponent<Text>().fontSize = InGameDiaryPanel.GetComponent<InGameDiaryMenu>().fontSizes[langIndex];

        InGameDiaryPanel.transform.Find("Diary").Find("Slot" + slot.ToString()).Find("Title").GetComponent<Text>().text = " ";
        InGameDiaryPanel.transform.Find("Diary").Find("Slot" + slot.ToString()).Find("Effects").GetComponent<Text>().text = string.Empty;
        InGameDiaryPanel.transform.Find("Diary").Find("Slot" + slot.ToString()).Find("Collectibles").GetComponent<Text>().text = string.Empty;
        InGameDiaryPanel.transform.Find("Diary").Find("Slot" + slot.ToString()).Find("Dreams").GetComponent<Text>().text = string.Empty;
        InGameDiaryPanel.transform.Find("Diary").Find("Slot" + slot.ToString()).Find("Empty").GetComponent<Text>().text = "- - / - - / - -";
        InGameDiaryPanel.transform.Find("Diary").Find("Slot" + slot.ToString()).Find("Empty").GetComponent<Text>().font = TranslationsSettingsAsset.fonts[langIndex];
        InGameDiaryPanel.transform.Find("Diary").Find("Slot" + slot.ToString()).Find("Empty").GetComponent<Text>().fontSize = InGameDiaryPanel.GetComponent<InGameDiaryMenu>().fontSizes[langIndex];
    }

    /// <summary>
    /// Turns raw counts for a slot into truncated percentages and may unlock the full-completion
    /// achievement. Example: 3 collectibles against 8 collectibles plus 2 art rewards gives 3 / 10
    /// × 100 = 30, and 2 of 3 effects gives 66.67, which is truncated to 66.
    /// </summary>
    void SetSaveSlotInfo(int slot, int collectibles, int effects, int levels)
    {
        bool JPvariant = false;
        switch(CurrentGameSettings.CurrentLanguage)
        {
			case "日本語":
			case "簡体字":
			case "繁体字":
                JPvariant = false;
                break;
            default:
                break;
        }

        // The collectibles denominator includes art rewards because GetTotalCollectables counts
        // both kinds in the numerator.
        int progressCollectibhles = (int)(CollectiblesObtained.AvailableItemList.Count > 0 ? (float)collectibles / (float)(CollectiblesObtained.AvailableItemList.Count + ArtRewardsObtained.AvailableItemList.Count) * 100 : 0);
        int progressEffects = (int)(EffectsObtained.AvailableItemList.Count > 0 ? (float)effects / (float)EffectsObtained.AvailableItemList.Count * 100 : 0);
        // Completed levels over TotalNumberOfLevels; 7 completed gives 100.
        int progressDreams = (int)(TotalNumberOfLevels > 0 ? (float)levels / (float)TotalNumberOfLevels * 100 : 0);
		// Jellyfish are compared using the in-memory lists of the current game, not the slot being
		// displayed.
		if (progressCollectibhles == 100 && progressEffects == 100 && progressDreams == 100 && JellyfishObtained.ObtainedItemList.Count == JellyfishObtained.AvailableItemList.Count) {
			UnlockAchievement (SteamManager.Achievements.GET_100_PERCENT);
		}

		string textCollectibles = TranslationsSettingsAsset.GetTranslatedValue (CurrentGameSettings.CurrentLanguage, "Collectibles") + "\t" + progressCollectibhles + "%";
		string textEffects = TranslationsSettingsAsset.GetTranslatedValue (CurrentGameSettings.CurrentLanguage, "Effects") + "\t\t" + progressEffects + "%";
		string textDreams = TranslationsSettingsAsset.GetTranslatedValue (CurrentGameSettings.CurrentLanguage, "Dreams") + "  " + progressDreams + "%";

        // The argument order changes here: SetSaveSlotText takes effects before collectibles.
        SetSaveSlotText(slot, textEffects, textCollectibles, textDreams);
    }

	/// <summary>
	/// A slot counts as used only when its Exists key holds 1. A missing key reads as 0, so a slot
	/// that was never saved is empty.
	/// </summary>
	public bool IsSaveSlotEmpty(int saveSlot)
    {
        return !(ObscuredPrefs.GetInt("SaveSlot" + saveSlot + "Exists", 0) == 1);
    }
   
    /// <summary>
    /// Grants the configured default levels, items and diary events without saving each one.
    /// Collectibles, jellyfish and art items all go through AddCollectible(Item), which routes them
    /// by category; other categories are ignored.
    /// </summary>
    private void UnlockDefaultStuff(bool save = false)
    {
        foreach(DreamUnlockables.DreamLevel level in DefaultUnlockedLevels)
        {
            UnlockLevel(level, false);
        }

        foreach(Item item in DefaultUnlockedItems)
        {
            switch (item.Category)
            {
                case Item.ItemCategory.Effects:
                    AddEffect(item.name, false);
                    break;

                case Item.ItemCategory.Collectibles:
                    AddCollectible(item, false);
                    break;

                case Item.ItemCategory.Jellyfish:
                    AddCollectible(item, false);
                    break;
                    
                case Item.ItemCategory.Art:
                    AddCollectible(item, false);
                    break;
                default:
                    break;
            }
        }

        foreach(DreamUnlockableEntry entry in DefaultDiaryUnlockables)
        {
            this.UnlockEvent(entry.GetEvent(), false);
        }
        
        // Records only the last-used slot number; no slot data is written here.
        SaveCurrentSaveSlot();
    }
    
    /// <summary>
    /// Applies and stores a resolution index. If applying throws, the optimized resolution is used
    /// and the stored index is deleted, so the next startup also falls back to it.
    /// </summary>
    public void SetResolutionByIndex(int i)
    {
        try
        {
            ResolutionManager.Instance.SetResolutionByIndex(i);
			ObscuredPrefs.SetInt("ResolutionIndex", i);
            ObscuredPrefs.Save();
        }
        catch (Exception e)
        {
			Debug.LogError("Couldn't set selected resolution. Resetting to default. " + e);
            ResolutionManager.Instance.SetOptimizedResolution();
			ObscuredPrefs.DeleteKey("ResolutionIndex");
        }
    }

    /// <summary>
    /// Same pattern as SetResolutionByIndex: the value is stored on success, and on failure the
    /// screen reverts to fullscreen and the key is deleted.
    /// </summary>
    public void SetFullscreen(bool fullscreen)
    {
        try
        {
            Screen.fullScreen = fullscreen;
			ObscuredPrefs.SetBool("Fullscreen", fullscreen);
            ObscuredPrefs.Save();
        }
        catch (Exception e)
        {
			Debug.LogError("Couldn't set selected fullscreen mode. Resetting to default. " + e);
            Screen.fullScreen = true;
			ObscuredPrefs.DeleteKey("Fullscreen");
        }
    }

    /// <summary>
    /// Applies the stored settings at startup, with defaults for anything missing: optimized
    /// resolution, fullscreen, a language chosen from the system language, and full volume. It then
    /// refreshes every save-slot summary and moves the sliders to the loaded volumes.
    /// </summary>
    public void LoadDataAndSet()
    {
        // If no ResolutionManager exists, neither branch calls it.
        if (ObscuredPrefs.HasKey("ResolutionIndex") && ResolutionManager.Instance != null)
        {
            try
            {
				ResolutionManager.Instance.SetResolutionByIndex(ObscuredPrefs.GetInt("ResolutionIndex"));
            }
            catch (Exception e)
            {
				Debug.LogError("Couldn't set saved resolution. Resetting to default. " + e);
                ResolutionManager.Instance.SetOptimizedResolution();
				ObscuredPrefs.DeleteKey("ResolutionIndex");
            }
        }
        else if (ResolutionManager.Instance != null)
        {
            ResolutionManager.Instance.SetOptimizedResolution();
        }

		// A stored fullscreen value that fails to apply is replaced by fullscreen and deleted.
		if (ObscuredPrefs.HasKey("Fullscreen"))
        {
            try
            {
				Screen.fullScreen = ObscuredPrefs.GetBool("Fullscreen");
            }
            catch (Exception e)
            {
				Debug.LogError("Couldn't set fullscreen mode. Resetting to default. " + e);
                Screen.fullScreen = true;
				ObscuredPrefs.DeleteKey("Fullscreen");
            }
        }
        else
        {
            Screen.fullScreen = true;
        }

        // With no stored language, the system language picks one of the supported names. Chinese
        // without a variant maps to the simplified name, and unsupported languages map to English.
        if(!ObscuredPrefs.HasKey("Language"))
        {
            switch(Application.systemLanguage)
            {
			case SystemLanguage.English:
					CurrentGameSettings.CurrentLanguage = "English";
                    break;

			case SystemLanguage.Japanese:
					CurrentGameSettings.CurrentLanguage = "日本語";
                    break;

			case SystemLanguage.ChineseTraditional:
					CurrentGameSettings.CurrentLanguage = "繁体字";
					break;

			case SystemLanguage.ChineseSimplified:
					CurrentGameSettings.CurrentLanguage = "簡体字";
					break;

			case SystemLanguage.Chinese:
				CurrentGameSettings.CurrentLanguage = "簡体字";
				break;

			case SystemLanguage.Korean:
					CurrentGameSettings.CurrentLanguage = "韓国語";
					break;

			case SystemLanguage.French:
					CurrentGameSettings.CurrentLanguage = "フランス語";
                    break;

			case SystemLanguage.Italian:
                    CurrentGameSettings.CurrentLanguage = "イタリア語";
                    break;

			case SystemLanguage.German:
					CurrentGameSettings.CurrentLanguage = "ドイツ語";
                    break;
					
			case SystemLanguage.Spanish:
					CurrentGameSettings.CurrentLanguage = "スペイン語";
    				break;

			case SystemLanguage.Portuguese:
					CurrentGameSettings.CurrentLanguage = "ポルトガル語";
    				break;

			case SystemLanguage.Russian:
					CurrentGameSettings.CurrentLanguage = "ロシア語";
    				break;

            default:
                    CurrentGameSettings.CurrentLanguage = "English";
                    break;
            }
        }
        else
        {
			// A stored name outside the eleven accepted names falls back to English.
			CurrentGameSettings.CurrentLanguage = ObscuredPrefs.GetString("Language");
			if (CurrentGameSettings.CurrentLanguage != "English"
				&& CurrentGameSettings.CurrentLanguage != "日本語"
				&& CurrentGameSettings.CurrentLanguage != "繁体字"
				&& CurrentGameSettings.CurrentLanguage != "簡体字"
				&& CurrentGameSettings.CurrentLanguage != "韓国語"
				&& CurrentGameSettings.CurrentLanguage != "フランス語"
				&& CurrentGameSettings.CurrentLanguage != "イタリア語"
				&& CurrentGameSettings.CurrentLanguage != "ドイツ語"
				&& CurrentGameSettings.CurrentLanguage != "スペイン語"
				&& CurrentGameSettings.CurrentLanguage != "ポルトガル語"
				&& CurrentGameSettings.CurrentLanguage != "ロシア語") {
				CurrentGameSettings.CurrentLanguage = "English";
			}
        }
        
		// Each volume goes to the main mixer and, when present, the death mixer. A stored 0.5
		// becomes about -6.02 dB, and the default 1 becomes 0 dB.
		if (ObscuredPrefs.HasKey("MasterVolume"))
            CurrentGameSettings.MasterVolume = ObscuredPrefs.GetFloat("MasterVolume");
        else
            CurrentGameSettings.MasterVolume = DefaultMasterVolume;
        Mixer.SetFloat("MasterVol", LinearToDecibel(CurrentGameSettings.MasterVolume));
        if (MixerJustForDead != null) 
            MixerJustForDead.SetFloat("MasterVol", LinearToDecibel(CurrentGameSettings.MasterVolume));

		if (ObscuredPrefs.HasKey("MusicVolume"))
            CurrentGameSettings.MusicVolume = ObscuredPrefs.GetFloat("MusicVolume");
        else
            CurrentGameSettings.MusicVolume = DefaultMusicVolume;
        Mixer.SetFloat("MusicVol", LinearToDecibel(CurrentGameSettings.MusicVolume));
        if (MixerJustForDead != null) 
            MixerJustForDead.SetFloat("MusicVol", LinearToDecibel(CurrentGameSettings.MusicVolume));

		if (ObscuredPrefs.HasKey("SFXVolume"))
            CurrentGameSettings.SFXVolume = ObscuredPrefs.GetFloat("SFXVolume");
        else
            CurrentGameSettings.SFXVolume = DefaultSFXVolume;
        Mixer.SetFloat("SFXVol", LinearToDecibel(CurrentGameSettings.SFXVolume));
        if (MixerJustForDead != null) 
            MixerJustForDead.SetFloat("SFXVol", LinearToDecibel(CurrentGameSettings.SFXVolume));

        // Slot summaries are refreshed after the language is set, since they use translated labels
        // and per-language fonts.
        UpdateSaveSlotMenuInfo();

		// Any exception here is logged, and the sliders after the failing one are left unset.
		try {
            SliderMasterVolume.value = CurrentGameSettings.MasterVolume;
            SliderMusicVolume.value = CurrentGameSettings.MusicVolume;
            SliderSFXVolume.value = CurrentGameSettings.SFXVolume;

			SliderMasterVolumeInGame.value = CurrentGameSettings.MasterVolume;
			SliderMusicVolumeInGame.value = CurrentGameSettings.MusicVolume;
			SliderSFXVolumeInGame.value = CurrentGameSettings.SFXVolume;
        }
        catch(Exception e)
        {
            Debug.LogError("Couldn't set the volume/brightness sliders default volume: " + e);
        }
	}

    public void UpdateData()
    {
    }

	/// <summary>
	/// Writes all in-memory progress to one slot. The slot's old keys are deleted first so that
	/// nothing no longer held survives. Each list is then written in its own key format, the slot
	/// is marked as existing, the store is flushed with ObscuredPrefs.Save, and the slot becomes
	/// the last-used one.
	/// </summary>
	public void SaveProgressData(int saveSlot)
    {
        if (DiaryPageSet == null)
        {
            Debug.LogError("In game diary wasn't found, it is not possible to save.");
            return;
        }

        // ClearSaveSlotData sets Exists to 0 and refreshes the menu, so this slot shows as empty
        // until the refresh at the end of this method.
        ClearSaveSlotData(saveSlot);

        // Save general information in player prefs
	    string unlockedLevels = string.Empty;
        // Levels are stored as their enum values, each followed by a comma; values 2 and 5 give
        // "2,5,".
        foreach (DreamUnlockables.DreamLevel level in UnlockedLevels)
        {
            unlockedLevels += ((int)level).ToString() + ",";
        }
		ObscuredPrefs.SetString("UnlockedLevels" + saveSlot.ToString(), unlockedLevels);
        string completedLevels = string.Empty;
        foreach (DreamUnlockables.DreamLevel level in CompletedLevels)
        {
            completedLevels += ((int)level).ToString() + ",";
        }
		ObscuredPrefs.SetString("CompletedLevels" + saveSlot.ToString(), completedLevels);
        // One key per obtained item: ItemName followed by the slot number, so Umbrella in slot 3
        // is stored as Umbrella3. The key's presence means the item is obtained.
        foreach (Item item in EffectsObtained.ObtainedItemList)
        {
			ObscuredPrefs.SetInt(item.ItemName + saveSlot.ToString(), 1);
        }
        foreach (Item item in CollectiblesObtained.ObtainedItemList)
        {
            // Accumulable collectibles are separate Item entries that share a name, so their key
            // also carries accumulableIndex; index 2 in slot 3 becomes name*2*3. The stored value
            // is 1 when the item has been used.
            if (item.canBeAccumulated)
            {
				ObscuredPrefs.SetInt(item.ItemName + "*" + item.accumulableIndex + "*" + saveSlot.ToString(), item.hasBeenUsed ? 1 : 0);
            }
            else
            {
				ObscuredPrefs.SetInt(item.ItemName + saveSlot.ToString(), item.hasBeenUsed ? 1 : 0);
			}
        }
        foreach (Item item in ArtRewardsObtained.ObtainedItemList)
        {              
			ObscuredPrefs.SetInt(item.ItemName + saveSlot.ToString(), item.hasBeenUsed ? 1 : 0);
        }
        // Jellyfish are not written as items. They come back on load from their GET_JELLYFISH
        // events, which live in these bitmasks.
        foreach (DreamUnlockables dreamUnlockables in DreamUnlockablesObtained)
        {
			ObscuredPrefs.SetUInt(dreamUnlockables.Level.ToString() + saveSlot.ToString(), dreamUnlockables.BitMask);
        }
		ObscuredPrefs.SetInt("NasuHighscore" + saveSlot.ToString(), currentSlotNasuHighscore);
		ObscuredPrefs.SetInt("OniHighscore" + saveSlot.ToString(), currentSlotOniHighscore);
		ObscuredPrefs.SetInt("WitchHighscore" + saveSlot.ToString(), currentSlotWitchHighscore);

        // The diary page order is stored as comma-separated page indices, in SelectablePagesOrder
        // order.
        string savedDiaryPages = string.Empty;
        foreach(int pageLevelIndex in DiaryPageSet.SelectablePagesOrder)
        {
            savedDiaryPages += pageLevelIndex.ToString() + ",";
        }
        ObscuredPrefs.SetString("PagesOrder" + saveSlot.ToString(), savedDiaryPages);
		// The Exists flag is written last among the slot keys, just before the flush.
		ObscuredPrefs.SetInt("SaveSlot" + saveSlot + "Exists", 1);
        ObscuredPrefs.Save();
		CurrentSaveSlot = saveSlot;
		SaveCurrentSaveSlot();
        Debug.Log("Saved game on slot " + saveSlot);
        UpdateSaveSlotMenuInfo();
	}

	/// <summary>
	/// Deletes a slot's item, unlockable, page-order and unlocked-levels keys, marks the slot as
	/// not existing and deletes its Nasu highscore, then refreshes the slot summaries.
	/// </summary>
	public void ClearSaveSlotData(int saveSlot)
    {
        ResetObtainedInSlot(CollectiblesObtained, saveSlot);
        ResetObtainedInSlot(EffectsObtained, saveSlot);
        ResetObtainedInSlot(JellyfishObtained, saveSlot);
        ResetObtainedInSlot(ArtRewardsObtained, saveSlot);
        ResetUnlockablesInSlot(saveSlot);
		ResetKey ("PagesOrder" + saveSlot.ToString ());
		ResetKey ("UnlockedLevels" + saveSlot.ToString ());
		ObscuredPrefs.SetInt("SaveSlot" + saveSlot + "Exists", 0);
		ObscuredPrefs.DeleteKey("NasuHighscore" + saveSlot);
        UpdateSaveSlotMenuInfo();
    }
	/// <summary>
	/// Clears slots 1 through TotalSaveSlots in turn.
	/// </summary>
	public void ClearAllSaveSlots()
	{
		for (int i = 1; i <= TotalSaveSlots; i++) {
			ClearSaveSlotData (i);
		}
    }
    
    //Loads all effect data and all progress data
	public void LoadProgressData(int saveSlot)
    {
        // Needs the diary page set and a slot whose Exists flag is 1; otherwise it returns without
        // changing anything.
        if (DiaryPageSet == null)
        {
            Debug.LogError("In game diary not found, can't load game.");
            return;
        }

		if (!ObscuredPrefs.HasKey("SaveSlot" + saveSlot + "Exists") ||
			ObscuredPrefs.GetInt("SaveSlot" + saveSlot + "Exists") == 0) {
			return;
		}

        // ResetCurrentGameData re-grants the defaults, including the default unlocked levels. The
        // level lists are cleared again right after, so only the slot's saved levels remain, plus
        // SaveIndependentUnlockedLevels.
        ResetCurrentGameData();
        
        UnlockedLevels.Clear();
        CompletedLevels.Clear();

		if (ObscuredPrefs.HasKey("UnlockedLevels" + saveSlot.ToString())){
			string levelsString = ObscuredPrefs.GetString("UnlockedLevels" + saveSlot.ToString());
		    // Splitting "2,5," gives "2", "5" and an empty entry. Blank entries are skipped,
		    // unparsable ones are logged, and duplicates are added only once.
		    string[] levelArray = levelsString.Split(',');
		    foreach (string level in levelArray)
		    {
                if (level.Trim().Length < 1)
                {
                    continue;
                }
                int outLevel = 0;
                if (int.TryParse(level, out outLevel))
                {
				    if (UnlockedLevels.IndexOf((DreamUnlockables.DreamLevel)outLevel) == -1)
				    {
				        UnlockedLevels.Add((DreamUnlockables.DreamLevel)outLevel);
				    }
                }
                else
                {
				    Debug.LogError("Error reading unlocked levels string (" + levelsString + ") from slot " + saveSlot.ToString());
                }
		    }
            // Only reached when the slot has an unlocked-levels key.
            foreach (DreamUnlockables.DreamLevel level in SaveIndependentUnlockedLevels)
            {
				if (!UnlockedLevels.Contains (level)) {
					UnlockedLevels.Add (level);
				}
            }
        }

		if (ObscuredPrefs.HasKey("CompletedLevels" + saveSlot.ToString())){
			string completedString = ObscuredPrefs.GetString("CompletedLevels" + saveSlot.ToString());
			string[] completedArray = completedString.Split(',');
		    foreach (string level in completedArray)
		    {
                if (level.Trim().Length < 1)
                {
                    continue;
                }
                int outLevel = 0;
                if (int.TryParse(level, out outLevel))
                {
				    if (CompletedLevels.IndexOf((DreamUnlockables.DreamLevel)outLevel) == -1)
				    {
				        CompletedLevels.Add((DreamUnlockables.DreamLevel)outLevel);
				    }
                }
                else
                {
				    Debug.LogError("Error reading completed levels string (" + completedString + ") from slot " + saveSlot.ToString());
                }
		    }
        }

        // Effects are restored from key presence alone, without saving.
        foreach (Item effect in EffectsObtained.AvailableItemList)
        {
			if (ObscuredPrefs.HasKey(effect.ItemName + saveSlot.ToString()))
			{
				AddEffect(effect.ItemName, false);
            }
        }

        foreach (Item collectibles in CollectiblesObtained.AvailableItemList)
        {
            if (collectibles.canBeAccumulated)
            {
				if (ObscuredPrefs.HasKey(collectibles.ItemName + "*" + collectibles.accumulableIndex + "*" + saveSlot.ToString()))
                {
                    Debug.Log("Loading collectible: " + collectibles.ItemName + " with accumulable index " + collectibles.accumulableIndex);
                    AddCollectible(collectibles.ItemName, collectibles.accumulableIndex, false);
					// AddCollectible only adds the item; the used flag is then copied from the
					// stored value, where 1 means used.
					CollectiblesObtained.ObtainedItemList.Find(x => x.ItemName == collectibles.ItemName && x.accumulableIndex == collectibles.accumulableIndex).hasBeenUsed
						= ObscuredPrefs.GetInt(collectibles.ItemName + "*" + collectibles.accumulableIndex + "*" + saveSlot.ToString()) == 1 ? true : false;
                }
            }
            else
            { 
				if (ObscuredPrefs.HasKey(collectibles.ItemName + saveSlot.ToString()))
				{
	                Debug.Log("Loading collectible: " + collectibles.ItemName);
	                AddCollectible(collectibles.ItemName, false);
					CollectiblesObtained.ObtainedItemList.Find(x => x.ItemName == collectibles.ItemName).hasBeenUsed
						= ObscuredPrefs.GetInt(collectibles.ItemName + saveSlot.ToString()) == 1 ? true : false;
				}
            }
        }

        foreach (Item artReward in ArtRewardsObtained.AvailableItemList)
        {
			if (ObscuredPrefs.HasKey(artReward.ItemName + saveSlot.ToString()))
			{
                Debug.Log("Loading art Reward: " + artReward.ItemName);
                AddCollectible(artReward.ItemName, false);
				ArtRewardsObtained.ObtainedItemList.Find(x => x.ItemName == artReward.ItemName).hasBeenUsed
					= ObscuredPrefs.GetInt(artReward.ItemName + saveSlot.ToString()) == 1 ? true : false;
			}
        }

        // Every level's bitmask is reset from the slot, defaulting to 0 when its key is missing.
        // This happens before the jellyfish checks below read the bitmasks.
        foreach (DreamUnlockables dreamUnlockable in DreamUnlockablesObtained)
        {
			dreamUnlockable.Init (dreamUnlockable.Level, ObscuredPrefs.GetUInt(dreamUnlockable.Level.ToString() + saveSlot.ToString(), 0));
		}
        // Reactivate jellyfish if they have been obtained
        if (this.HasUnlockedEvent(DreamUnlockables.SchoolEvent.SCHOOL_GET_JELLYFISH))
            AddCollectible("Jellyfish_School", false);
        if (this.HasUnlockedEvent(DreamUnlockables.MallEvent.MALL_GET_JELLYFISH))
            AddCollectible("Jellyfish_Mall", false);
        if (this.HasUnlockedEvent(DreamUnlockables.ShotengaiEvent.SHOTENGAI_GET_JELLYFISH))
            AddCollectible("Jellyfish_Shotengai", false);
        if (this.HasUnlockedEvent(DreamUnlockables.WildernessEvent.WILDERNESS_GET_JELLYFISH))
            AddCollectible("Jellyfish_Wilderness", false);
        if (this.HasUnlockedEvent(DreamUnlockables.DocksEvent.DOCKS_GET_JELLYFISH))
            AddCollectible("Jellyfish_Docks", false);
        if (this.HasUnlockedEvent(DreamUnlockables.SewersEvent.SEWERS_GET_JELLYFISH))
            AddCollectible("Jellyfish_Sewers", false);

        // The page order is replaced only when the slot stored one; otherwise the pages stay as
        // ResetCurrentGameData cleared them.
        string savedDiaryPages = string.Empty;

		if (ObscuredPrefs.HasKey("PagesOrder" + saveSlot.ToString()))
        {
            DiaryPageSet.SelectablePagesOrder.Clear();
			savedDiaryPages = ObscuredPrefs.GetString("PagesOrder" + saveSlot.ToString(), savedDiaryPages);
            string[] stringPagesArray = savedDiaryPages.Split(',');
            foreach (string stringPage in stringPagesArray)
            {
                if (stringPage.Trim().Length < 1)
                {
                    continue;
                }

                int diaryPageIndex = 0;
                if (int.TryParse(stringPage, out diaryPageIndex))
                {
                    DiaryPageSet.AddLevelInOrder(DiaryPageSet.GetDiaryLevelFromIndex(diaryPageIndex));
                }
                else
                {
                    Debug.LogError("Error reading PagesOrder (" + savedDiaryPages + ") from slot " + saveSlot.ToString());
                }
            }

            DiaryPageSet.GoToFirst();
        }

		currentSlotNasuHighscore = ObscuredPrefs.GetInt("NasuHighscore" + saveSlot.ToString(), 0);
		currentSlotOniHighscore = ObscuredPrefs.GetInt("OniHighscore" + saveSlot.ToString(), 0);
		currentSlotWitchHighscore = ObscuredPrefs.GetInt("WitchHighscore" + saveSlot.ToString(), 0);

        // Menus are hidden and reset to the main buttons before the game scene loads.
        MainMenuPannel.SetActive(false);
        MainMenuPannel.transform.Find("MainButtons").gameObject.SetActive(true);
        MainMenuPannel.transform.Find("Diary").gameObject.SetActive(false);
        InGameDiaryPanel.SetActive(false);

		CurrentSaveSlot = saveSlot;
		Debug.Log("Loaded progress from slot " + saveSlot);
        // Marks the next room start as coming from a save, so SetSceneActiveOnLoad doesn't choose
        // a wake-up animation.
        StartHandler.SetLastAction(RoomAction.Save);
        // A slot that has unlocked the street level starts in Room; earlier progress starts in
        // SavingMessage.
        if (this.HasUnlockedLevel(DreamUnlockables.DreamLevel.STREET_LEVEL_UNLOCKS))
        { 
            LoadNewScene("Room", 0.1f, 1f);
        }
        else
        {
            LoadNewScene("SavingMessage", 0.1f, 1f);
        }
	}

    private void SaveCurrentSaveSlot()
    {
		ObscuredPrefs.SetInt("LastUsedSaveSlot", CurrentSaveSlot);
    }

    /// <summary>
    /// Reads the last-used slot, or 0 when none was recorded, and makes it current.
    /// </summary>
    private int LoadCurrentSaveSlot()
    {
		CurrentSaveSlot = ObscuredPrefs.GetInt("LastUsedSaveSlot", 0);
        return CurrentSaveSlot;
    }

    /// <summary>
    /// Rebuilds the summary of every slot from its stored keys. For slots not marked as existing,
    /// it shows the placeholder and deletes any leftover item and unlockable keys.
    /// </summary>
    public void UpdateSaveSlotMenuInfo()
    {
        for (int i = 1; i <= TotalSaveSlots; i++)
        {
			if (ObscuredPrefs.HasKey("SaveSlot" + i + "Exists") &&
				ObscuredPrefs.GetInt("SaveSlot" + i + "Exists") == 1)
            {
                SetSaveSlotInfo(i, GetTotalCollectables(i), GetTotalEffects(i), GetCompletedLevels(i));
            }
            else
            {
                SetSaveSlotEmptyText(i);
                ResetObtainedInSlot(CollectiblesObtained, i);
                ResetObtainedInSlot(EffectsObtained, i);
                ResetObtainedInSlot(JellyfishObtained, i);
                ResetObtainedInSlot(ArtRewardsObtained, i);
                ResetUnlockablesInSlot(i);
            }
        }
    }

    /// <summary>
    /// Counts the collectibles and art rewards whose keys exist in the slot. Each obtained index of
    /// an accumulable item counts once.
    /// </summary>
    public int GetTotalCollectables(int saveSlot)
    {
        int totalCollectables = 0;
        foreach (Item collectibles in CollectiblesObtained.AvailableItemList)
        {
            if (collectibles.canBeAccumulated)
            {
				if (ObscuredPrefs.HasKey(collectibles.ItemName + "*" + collectibles.accumulableIndex + "*" + saveSlot.ToString()))
                {
                    totalCollectables++;
                }
            }
            else
            { 
				if (ObscuredPrefs.HasKey(collectibles.ItemName + saveSlot.ToString()))
				{
					totalCollectables++;
                }
            }
        }
        foreach (Item artReward in ArtRewardsObtained.AvailableItemList)
        {
			if (ObscuredPrefs.HasKey(artReward.ItemName + saveSlot.ToString()))
			{
                totalCollectables++;
			}
		}
        return totalCollectables;
    }

    /// <summary>
    /// Counts the effects that have a key in the slot.
    /// </summary>
    public int GetTotalEffects(int saveSlot)
    {
        int totalEffects = 0;
        foreach (Item effect in EffectsObtained.AvailableItemList)
        {
			if (ObscuredPrefs.HasKey(effect.ItemName + saveSlot.ToString()))
				totalEffects++;
        }
        return totalEffects;
    }

    /// <summary>
    /// Counts the parsable entries in the stored list without removing duplicates, so "3,3," counts
    /// 2. A slot without the key gives 0.
    /// </summary>
    public int GetUnlockedLevels(int saveSlot) {
		if (ObscuredPrefs.HasKey("UnlockedLevels" + saveSlot.ToString())) {
            int totalLevels = 0;
			string levelsString = ObscuredPrefs.GetString("UnlockedLevels" + saveSlot.ToString());
		    string[] levelArray = levelsString.Split(',');
		    foreach (string level in levelArray)
		    {
                if (level.Trim().Length < 1)
                {
                    continue;
                }
                int outLevel = 0;
                if (int.TryParse(level, out outLevel))
                {
				    totalLevels++;
                }
                else
                {
				    Debug.LogError("Error reading unlocked levels string (" + levelsString + ") from slot " + saveSlot.ToString());
                }
		    }
            return totalLevels; 
        }
        return 0;
    }

    /// <summary>
    /// Counts the completed list the same way as GetUnlockedLevels; the result is the numerator of
    /// the dreams percentage.
    /// </summary>
    public int GetCompletedLevels(int saveSlot)
    {
		if (ObscuredPrefs.HasKey("CompletedLevels" + saveSlot.ToString())) {
            int totalLevels = 0;
			string completedString = ObscuredPrefs.GetString("CompletedLevels" + saveSlot.ToString());
			string[] completedArray = completedString.Split(',');
		    foreach (string level in completedArray)
		    {
                if (level.Trim().Length < 1)
                {
                    continue;
                }
                int outLevel = 0;
                if (int.TryParse(level, out outLevel))
                {
				    totalLevels++;
                }
                else
                {
				    Debug.LogError("Error reading completed levels string (" + completedString + ") from slot " + saveSlot.ToString());
                }
		    }
            return totalLevels; 
        }
        return 0;
    }
    
	//Resets both collectables and effects
	public void ResetData()
    {
		// DeleteAll removes every stored key, not just the save slots: settings such as language,
		// volume and resolution, and the last-used slot number, go too.
		ObscuredPrefs.DeleteAll();

		EffectsObtained.ObtainedItemList.Clear();
        CollectiblesObtained.ObtainedItemList.Clear();

        foreach (DreamUnlockables dreamUnlockable in DreamUnlockablesObtained)
        {
            dreamUnlockable.Reset();
        }
        if (DiaryPageSet != null) 
        {
            DiaryPageSet.SelectablePagesOrder.Clear();
        }
        else 
        {
            Debug.LogError("In game diary not found, can't reset data correctly.");
        }

        // ResetCurrentGameData finishes the reset and re-grants the defaults.
        ResetCurrentGameData();
    }

    /// <summary>
    /// Returns in-memory progress to a new game. It clears the obtained lists, used flags, levels,
    /// unlockables, highscores and diary pages, re-grants the defaults without saving, and sets the
    /// last room action to Invalid. No stored key is touched.
    /// </summary>
    public void ResetCurrentGameData()
    {
        EffectsObtained.ObtainedItemList.Clear();
        CollectiblesObtained.ObtainedItemList.Clear();
        JellyfishObtained.ObtainedItemList.Clear();
        ArtRewardsObtained.ObtainedItemList.Clear();
        // Used flags live on the shared Item instances, so emptying the obtained list alone would
        // leave them set.
        foreach (Item collectible in CollectiblesObtained.AvailableItemList)
        {
            collectible.hasBeenUsed = false;
        }
        UnlockedLevels.Clear();
        CompletedLevels.Clear();
        ResetCurrentUnlockables();

		currentSlotNasuHighscore = 0;
        currentSlotOniHighscore = 0;
        currentSlotWitchHighscore = 0;
        
        if (DiaryPageSet != null) 
        {
            DiaryPageSet.SelectablePagesOrder.Clear();
        }
        else 
        {
            Debug.LogError("In game diary not found, can't reset data correctly.");
        }
        UnlockDefaultStuff(false);

        // With Invalid as the last action, the next entry into Room picks a wake-up animation
        // based on the scene being left.
        StartHandler.SetLastAction(RoomAction.Invalid);
    }

    /// <summary>
    /// Resets each level's event bitmask in memory only.
    /// </summary>
    public void ResetCurrentUnlockables()
    {
        foreach (DreamUnlockables dreamUnlockable in DreamUnlockablesObtained)
        {
            dreamUnlockable.Reset();
        }
    }

    /// <summary>
    /// For each obtained item, deletes the current slot's plain ItemName+slot key, then empties the
    /// obtained list. Keys in the accumulable form are not touched.
    /// </summary>
    public void ResetObtained(InventoryItemList i)
    {
        foreach (Item item in i.ObtainedItemList)
        {
			ResetKey(item.ItemName + CurrentSaveSlot.ToString());

        }
        i.ObtainedItemList.Clear();
    }

    /// <summary>
    /// Deletes the slot key of every available item in the list, using the name*index*slot form for
    /// accumulable items. The in-memory lists are not changed.
    /// </summary>
    public void ResetObtainedInSlot(InventoryItemList i, int saveSlot)
    {
        foreach (Item item in i.AvailableItemList)
        {
            if (item.canBeAccumulated)
            {
				ResetKey(item.ItemName + "*" + item.accumulableIndex + "*" + saveSlot.ToString());
            }
            else
            { 
				ResetKey(item.ItemName + saveSlot.ToString());
			}
		}
    }

    /// <summary>
    /// Deletes each level's bitmask key for the slot.
    /// </summary>
    public void ResetUnlockablesInSlot(int saveSlot)
    {
        foreach (DreamUnlockables dreamUnlockable in DreamUnlockablesObtained)
        {
			ResetKey(dreamUnlockable.Level.ToString() + saveSlot.ToString());
        }
    }

    public void ResetKey(string key)
    {
		ObscuredPrefs.DeleteKey(key);
    }

	/// <summary>
	/// Callers pass a slot number from 1 to TotalSaveSlots. Zero keeps the current slot, and no
	/// save is written if none is set.
	/// </summary>
	public void StartNewGame(int saveSlot = 0)
    {
        if (saveSlot == 0)
        {
            Debug.LogError("Current Save Slot is not set!");
        }
        else
		{
            CurrentSaveSlot = saveSlot;
        }

        // The current data is reset before saving, so the chosen slot is overwritten with a fresh
        // game and marked as existing.
        ResetCurrentGameData();
        if (CurrentSaveSlot != 0)
        {
            SaveProgressData(CurrentSaveSlot);
        }

        // SavingMessage is loaded and the diary hidden whether or not a slot was set.
        LoadNewScene("SavingMessage", 0.1f, 1f);
        InGameDiaryPanel.SetActive(false);
    }

	/// <summary>
	/// Each highscore setter stores the score in memory and then rewrites the whole current slot.
	/// </summary>
	public void SaveNasuHighscore(int highscore)
	{
		currentSlotNasuHighscore = highscore;
		SaveProgressData (CurrentSaveSlot);
	}

	public int GetNasuHighscore()
	{
		return currentSlotNasuHighscore;
	}

	public void SaveOniHighscore(int highscore)
	{
		currentSlotOniHighscore = highscore;
		SaveProgressData (CurrentSaveSlot);
	}

	public int GetOniHighscore()
	{
		return currentSlotOniHighscore;
	}

    public void SaveWitchHighscore(int highscore)
    {
        currentSlotWitchHighscore = highscore;
        SaveProgressData (CurrentSaveSlot);
    }

    public int GetWitchHighscore()
    {
        return currentSlotWitchHighscore;
    }


    /// <summary>
    /// Fades out global audio over 0.4 s, and the level audio manager's sounds as well.
    /// StartDestroy keeps a level manager from being faded twice.
    /// </summary>
    public void StopAudioManagers()
    {
        AudioManager.AudioManagerInstant.StopAllWithFade(0.4f);
        LevelAudioManager currentLevelAudioManager = FindObjectOfType<LevelAudioManager>();
        if (currentLevelAudioManager != null && !currentLevelAudioManager.StartDestroy)
        {
            currentLevelAudioManager.StopAllWithFade(0.4f);
            currentLevelAudioManager.StartDestroy = true;
        }
    }

    // Tries to add an unlockable event, but returns false if it is a repeated one
    // Forces a new save
    public bool UnlockEvent<T>(T eventToAdd, bool autoSave = true)
    {

        // A DreamUnlockableEntry is unwrapped to the event it holds; any other argument is treated
        // as the event itself. Either way, GetLevelFromEvent finds the owning level. With
        // autoSave, the slot is saved even when the event was already unlocked.
        if (eventToAdd.GetType() == typeof(DreamUnlockableEntry))
        {
            DreamUnlockableEntry entry = (DreamUnlockableEntry)(object)eventToAdd;

            DreamUnlockables d = DreamUnlockablesObtained.Find(x => x.Level == DreamUnlockables.GetLevelFromEvent(entry.GetEvent()));
            if (d != null)
            {
                bool result = d.AddUnlockedEvent(entry.GetEvent());
                if (autoSave)
                {
                    if (CurrentSaveSlot != 0)
                    {
                        SaveProgressData(CurrentSaveSlot);
                    }
                    else
                    {
                        Debug.LogError("Current Save Slot is not set!");
                    }
                }
                return result;
            }
            else
            {
                Debug.LogError("Error. Tried check for an invalid type of unlockable event (" + entry.GetEvent().ToString() + ")."); 
                return false;
            }
        }

        // Raw event path: a level with no matching entry in DreamUnlockablesObtained logs an error
        // and returns false.
        DreamUnlockables dreambleesObtained = DreamUnlockablesObtained.Find(x => x.Level == DreamUnlockables.GetLevelFromEvent(eventToAdd));
        if (dreambleesObtained != null)
        {
            bool result = dreambleesObtained.AddUnlockedEvent(eventToAdd);
            if (autoSave)
            {
                if (CurrentSaveSlot != 0)
                {
                    SaveProgressData(CurrentSaveSlot);
                }
                else
                {
                    Debug.LogError("Current Save Slot is not set!");
                }
            }
            return result;
        }
        else
        {
            Debug.LogError("Error. Tried check for an invalid type of unlockable event (" + eventToAdd.ToString() + ")."); 
            return false;
        }
    }

    /// <summary>
    /// Mirrors UnlockEvent with the same unwrapping and saving rules, but clears the event through
    /// the owning level's LockEvent.
    /// </summary>
    public bool LockEvent<T>(T eventToAdd, bool autoSave = true)
    {

        if (eventToAdd.GetType() == typeof(DreamUnlockableEntry))
        {
            DreamUnlockableEntry entry = (DreamUnlockableEntry)(object)eventToAdd;

            DreamUnlockables d = DreamUnlockablesObtained.Find(x => x.Level == DreamUnlockables.GetLevelFromEvent(entry.GetEvent()));
            if (d != null)
            {
                bool result = d.LockEvent(entry.GetEvent());
                if (autoSave)
                {
                    if (CurrentSaveSlot != 0)
                    {
                        SaveProgressData(CurrentSaveSlot);
                    }
                    else
                    {
                        Debug.LogError("Current Save Slot is not set!");
                    }
                }
                return result;
            }
            else
            {
                Debug.LogError("Error. Tried check for an invalid type of unlockable event (" + entry.GetEvent().ToString() + ")."); 
                return false;
            }
        }

        DreamUnlockables dreambleesObtained = DreamUnlockablesObtained.Find(x => x.Level == DreamUnlockables.GetLevelFromEvent(eventToAdd));
        if (dreambleesObtained != null)
        {
            bool result = dreambleesObtained.LockEvent(eventToAdd);
            if (autoSave)
            {
                if (CurrentSaveSlot != 0)
                {
                    SaveProgressData(CurrentSaveSlot);
                }
                else
                {
                    Debug.LogError("Current Save Slot is not set!");
                }
            }
            return result;
        }
        else
        {
            Debug.LogError("Error. Tried check for an invalid type of unlockable event (" + eventToAdd.ToString() + ")."); 
            return false;
        }
    }
    /// <summary>
    /// Adds the level's diary page in order and saves only when the page is new; AddLevelInOrder
    /// returns false for a page that is already present.
    /// </summary>
    public bool AddLevelToDiary(DreamUnlockables.DreamLevel level, bool autoSave = true)
    {   
        if (DiaryPageSet == null)
        {
            Debug.LogError("In game diary not found, can't add level to diary.");
            return false;
        }

        if (DiaryPageSet.AddLevelInOrder(level))
        {
            if (autoSave)
            {
                if (CurrentSaveSlot != 0)
                {
                    SaveProgressData(CurrentSaveSlot);
                }
                else
                {
                    Debug.LogError("Current Save Slot is not set!");
                }
            }
            return true;
        }
        else
        {
            Debug.Log("Level " + level + " wasn't added. If it was a valid level, it means it was added before");
            return false;
        }
    }

    /// <summary>
    /// Takes a raw event value. A level with no unlockables entry logs an error and returns false.
    /// </summary>
    public bool HasUnlockedEvent<T>(T eventToAdd)
    {
        DreamUnlockables dreambleesObtained = DreamUnlockablesObtained.Find(x => x.Level == DreamUnlockables.GetLevelFromEvent(eventToAdd));
        if (dreambleesObtained != null)
        {
            return dreambleesObtained.HasUnlockedEvent(eventToAdd);
        }
        else
        {
            Debug.LogError("Error. Tried check for an invalid type of unlockable event."); 
            return false;
        }
    }

    /// <summary>
    /// Adds a level once, ignoring INVALID_LEVEL. It returns true only when the list changed, and
    /// saving happens only in that case.
    /// </summary>
    public bool UnlockLevel(DreamUnlockables.DreamLevel levelToUnlock, bool autoSave = true)
    {
        if (UnlockedLevels.IndexOf(levelToUnlock) == -1 && levelToUnlock != DreamUnlockables.DreamLevel.INVALID_LEVEL)
        {
            UnlockedLevels.Add(levelToUnlock);
            
            if (autoSave)
            {
                if (CurrentSaveSlot != 0)
                {
                    SaveProgressData(CurrentSaveSlot);
                }
                else
                {
                    Debug.LogError("Current Save Slot is not set!");
                }
            }

            return true;
        }
        return false;
    }

    /// <summary>
    /// Removes an unlocked level. It returns false when the level wasn't unlocked or is
    /// INVALID_LEVEL.
    /// </summary>
    public bool LockLevel(DreamUnlockables.DreamLevel levelToLock, bool autoSave = true)
    {
        if (UnlockedLevels.IndexOf(levelToLock) != -1 && levelToLock != DreamUnlockables.DreamLevel.INVALID_LEVEL)
        {
            UnlockedLevels.Remove(levelToLock);
			
            if (autoSave)
            {
                if (CurrentSaveSlot != 0)
                {
                    SaveProgressData(CurrentSaveSlot);
                }
                else
                {
                    Debug.LogError("Current Save Slot is not set!");
                }
            }

            return true;
        }
        return false;
    }

    /// <summary>
    /// Marks a level completed once; autoSave defaults to false here, unlike the unlock methods.
    /// The six levels in the switch also unlock their finish achievement, while any other level is
    /// only added.
    /// </summary>
    public bool SetLevelComplete(DreamUnlockables.DreamLevel levelToComplete, bool autoSave = false)
    {
        if (CompletedLevels.IndexOf(levelToComplete) == -1 && levelToComplete != DreamUnlockables.DreamLevel.INVALID_LEVEL)
        {
            Debug.Log("Setting level " + levelToComplete + " as complete");
            switch(levelToComplete)
            {
                case DreamUnlockables.DreamLevel.SCHOOL_LEVEL_UNLOCKS:
                    UnlockAchievement(SteamManager.Achievements.FINISH_SCHOOL);
                    break;
                case DreamUnlockables.DreamLevel.MALL_LEVEL_UNLOCKS:
                    UnlockAchievement(SteamManager.Achievements.FINISH_MALL);
                    break;
                case DreamUnlockables.DreamLevel.DOCKS_LEVEL_UNLOCKS:
                    UnlockAchievement(SteamManager.Achievements.FINISH_DOCKS);
                    break;
                case DreamUnlockables.DreamLevel.SHOTENGAI_LEVEL_UNLOCKS:
                    UnlockAchievement(SteamManager.Achievements.FINISH_SHOTENGAI);
                    break;
                case DreamUnlockables.DreamLevel.WILDERNESS_LEVEL_UNLOCKS:
                    UnlockAchievement(SteamManager.Achievements.FINISH_WILDERNESS);
                    break;
                case DreamUnlockables.DreamLevel.HEART_LEVEL_UNLOCKS:
                    UnlockAchievement(SteamManager.Achievements.FINISH_HEART);
                    break;
            }
            CompletedLevels.Add(levelToComplete);
            if (autoSave)
            {
                if (CurrentSaveSlot != 0)
                {
                    SaveProgressData(CurrentSaveSlot);
                }
                else
                {
                    Debug.LogError("Current Save Slot is not set!");
                }
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// Both checks are membership tests on the in-memory lists.
    /// </summary>
    public bool HasCompletedLevel(DreamUnlockables.DreamLevel level)
    {
       return !(CompletedLevels.IndexOf(level) == -1);
    }
    
    public bool HasUnlockedLevel(DreamUnlockables.DreamLevel level)
    {
       return !(UnlockedLevels.IndexOf(level) == -1);
    }

    public void QuitApp()
    {
        Application.Quit();
    }

    /// <summary>
    /// Stores and applies the language name. The input module is not touched here;
    /// UpdateInputModule remaps it.
    /// </summary>
    public void ChangeLanguage(string language)
    {
        CurrentGameSettings.CurrentLanguage = language;
		ObscuredPrefs.SetString("Language", language);
        ObscuredPrefs.Save();
    }

    /// <summary>
    /// Applies one level to ambient intensity, ambient colour and reflection intensity, so 0.5
    /// gives a mid-grey ambient colour. The level is also stored under Brightness.
    /// </summary>
    public void ChangeBrightness(float level)
    {
        RenderSettings.ambientIntensity = level;
        RenderSettings.ambientLight = new Color(level, level, level, level);
        RenderSettings.reflectionIntensity = level;
        CurrentGameSettings.Brightness = level;
		ObscuredPrefs.SetFloat("Brightness", level);
    }

    /// <summary>
    /// Applies the volume to both mixers, stores it and moves both sliders. The comparisons keep a
    /// slider from being set to the value it already shows.
    /// </summary>
    public void AdjustSFXVolume(float newVolume)
    {
        Mixer.SetFloat("SFXVol", LinearToDecibel(newVolume));
        if (MixerJustForDead != null) 
            MixerJustForDead.SetFloat("SFXVol", LinearToDecibel(newVolume));
        CurrentGameSettings.SFXVolume = newVolume;
		ObscuredPrefs.SetFloat("SFXVolume", newVolume);

		try {
            if (newVolume != SliderSFXVolume.value)
                SliderSFXVolume.value = newVolume;
            if (newVolume != SliderSFXVolumeInGame.value)
                SliderSFXVolumeInGame.value = newVolume;
        }
        catch(Exception)
        {
        }

        ObscuredPrefs.Save();
    }

    public void AdjustMusicVolume(float newVolume)
    {
        Mixer.SetFloat("MusicVol", LinearToDecibel(newVolume));
        if (MixerJustForDead != null) 
            MixerJustForDead.SetFloat("MusicVol", LinearToDecibel(newVolume));
        CurrentGameSettings.MusicVolume = newVolume;
		ObscuredPrefs.SetFloat("MusicVolume", newVolume);

        try {
			if (newVolume != SliderMusicVolume.value)
				SliderMusicVolume.value = newVolume;
			if (newVolume != SliderMusicVolumeInGame.value)
				SliderMusicVolumeInGame.value = newVolume;
        }
        catch(Exception)
        {
        }

		ObscuredPrefs.Save();
    }

    /// <summary>
    /// Main master-volume path. It updates the main mixer unless dontUpdateMasterMixer is set, then
    /// the death mixer, the stored value and both sliders, and finally clears the flag.
    /// </summary>
    public void AdjustMasterVolume(float newVolume)
    {
        if (!dontUpdateMasterMixer)
            Mixer.SetFloat("MasterVol", LinearToDecibel(newVolume));
        if (MixerJustForDead != null) 
            MixerJustForDead.SetFloat("MasterVol", LinearToDecibel(newVolume));
        CurrentGameSettings.MasterVolume = newVolume;
		ObscuredPrefs.SetFloat("MasterVolume", newVolume);

        try {
			if (newVolume != SliderMasterVolume.value)
				SliderMasterVolume.value = newVolume;
			if (newVolume != SliderMasterVolumeInGame.value)
				SliderMasterVolumeInGame.value = newVolume;
        }
        catch(Exception)
        {
        }

		dontUpdateMasterMixer = false;
		ObscuredPrefs.Save();
    }

    // Somehow, in order to cause the mixer to actually change the final volume in death 
    // scenes, we must update both the normal and dead master mixers. Since both are updated
    // if the dynamic variable MasterVolumeToRestore is updated with what the player has selected
    public void AdjustMasterVolumeInGame(float newVolume)
    {
		// Setting the flag makes any AdjustMasterVolume call reached while the sliders below
		// change skip the main mixer. The death-audio instance is given the decibel value to
		// restore later.
		dontUpdateMasterMixer = true;
        if (MixerJustForDead != null) 
        {
            MixerJustForDead.SetFloat("MasterVol", LinearToDecibel(newVolume));
            PlayDeathAudio.PlayDeathAudioInstance.SetMasterVolumeToRestore(LinearToDecibel(newVolume));
        }
        CurrentGameSettings.MasterVolume = newVolume;
        ObscuredPrefs.SetFloat("MasterVolume", newVolume);

        try {
            if (newVolume != SliderMasterVolume.value)
                SliderMasterVolume.value = newVolume;
            if (newVolume != SliderMasterVolumeInGame.value)
                SliderMasterVolumeInGame.value = newVolume;
        }
        catch(Exception)
        {
        }

		dontUpdateMasterMixer = false;
		ObscuredPrefs.Save();
    }

    /// <summary>
    /// Converts a 0 to 1 slider value to mixer decibels: 1 gives 0 dB, 0.5 gives 20 × log10(0.5) ≈
    /// -6.02 dB, and 0.1 gives -20 dB. Values at or below 0.0001 become -144 dB, so log10 is never
    /// taken of 0.
    /// </summary>
    public static float LinearToDecibel(float linear)
    {
        float dB;

        if (linear > 0.0001f)
            dB = 20.0f * Mathf.Log10(linear);
        else
            dB = -144.0f;

        return dB;
    }

    // 0 == low
    public void SetGraphicsQualityLevel(int level)
    {
        // Accepts quality indices 0 to 3; any other value is logged and ignored.
        if (level < 0 || level > 3)
        {
            Debug.LogError("Tried to set a non-existent quality level.");
            return;
        }
        QualitySettings.SetQualityLevel(level);
    }

    /// <summary>
    /// Adds an effect to the obtained list. Only when autoSave is true does it also unlock the
    /// matching achievement and save, so effects restored during a load grant neither.
    /// </summary>
    public void AddEffect(string name, bool autoSave = true)
    {
        Debug.Log("Adding effect: " + name);
        LoadEffect(name);
        if (autoSave)
        {
            switch(name)
            {
                case "Umbrella":
                    UnlockAchievement(SteamManager.Achievements.OBTAIN_UMBRELLA);
                    break;
                case "Flute":
                    UnlockAchievement(SteamManager.Achievements.OBTAIN_FLUTE);
                    break;
                case "Hamsa":
                    UnlockAchievement(SteamManager.Achievements.OBTAIN_HAMSA);
                    break;
                case "Knife":
                    UnlockAchievement(SteamManager.Achievements.OBTAIN_KNIFE);
                    break;
                case "Lantern":
                    UnlockAchievement(SteamManager.Achievements.OBTAIN_LANTERN);
                    break;
                default:
                    break;
            }


            if (CurrentSaveSlot != 0)
            {
                SaveProgressData(CurrentSaveSlot);
            }
            else
            {
                Debug.LogError("Current Save Slot is not set!");
            }
        }
    }

    // Loads the effect in the global effect list if it hasn't been added.
    public void LoadEffect(string name)
    {
        // Only names found in AvailableItemList are added, and each only once; unknown names are
        // ignored without a log.
        if (EffectsObtained.AvailableItemList.Exists(x => x.ItemName == name) 
            && !EffectsObtained.ObtainedItemList.Exists(x => x.ItemName == name))
            EffectsObtained.ObtainedItemList.Add(EffectsObtained.AvailableItemList.Find(x => x.ItemName == name));
    }

    /// <summary>
    /// A null name gives false.
    /// </summary>
    public bool IsEffectPresent(String effectName)
    {
        if (effectName != null)
        {
            return EffectsObtained.ObtainedItemList.Find(x => x.ItemName == effectName) != null;
        }
        return false;
    }

    /// <summary>
    /// Finds the available entry for one index of an accumulable item, or null if that index
    /// doesn't exist.
    /// </summary>
    public Item GetAccumulableItem(String name, int accumIndex)
    {
        return CollectiblesObtained.AvailableItemList.Find(x => x.ItemName == name && x.accumulableIndex == accumIndex);
    }

    public void ShowConceptArtUnlockedText()
    {
        if (ArtUnlockedText != null)
        {
            ArtUnlockedText.SetActive(true);
        }
    }

    // Used for collectibles that can be accumulated. IGNORES THE NEXT SYSTEM
    // Checks the current name and accumIndex. If an item is already present or the
    // index is too high, nothing is added.
    public void AddCollectible(string name, int accumIndex, bool autoSave = true)
    {
        // Jellyfish and art rewards must use the name-only overload. Here they throw after
        // logging, and nothing is added or saved.
        if (name.Contains("Jellyfish") || name.Contains("ArtReward"))
        {
            Debug.LogError("Tried to use the accumulable items version of Add Collectible with a Jellyfish. Nothing will be added or saved");
            throw new Exception("Tried to use the accumulable items version of Add Collectible with a Jellyfish. Nothing will be added or saved");
        }


        LoadCollectiblet(name, accumIndex);
        if (autoSave)
        {
            if (CurrentSaveSlot != 0)
            {
                SaveProgressData(CurrentSaveSlot);
            }
            else
            {
                Debug.LogError("Current Save Slot is not set!");
            }
        }
    }    
    
	// Checks both the next and nextnext (recursively) items to see if they are in the inventory.
	// If they are, tries to add them. If they are not, doesn't do nothing.
	// Then, it checks the current name. If an item is already present, nothing is added.
	// The accumIndex is calculated, since this version can't be used for accumulable items
	public void AddCollectible(string name, bool autoSave = true)
    {
        // The three AddCollectible overloads differ only in the Load step; all of them save the
        // same way when autoSave is set and a slot is selected.
        LoadCollectiblet(name);
        if (autoSave)
        {
            if (CurrentSaveSlot != 0)
            {
                SaveProgressData(CurrentSaveSlot);
            }
            else
            {
                Debug.LogError("Current Save Slot is not set!");
            }
        }
    }

	/// <summary>
	/// Routes by the item's category instead of by its name.
	/// </summary>
	public void AddCollectible(Item item, bool autoSave = true)
    {
        LoadCollectiblet(item);
        if (autoSave)
        {
            if (CurrentSaveSlot != 0)
            {
                SaveProgressData(CurrentSaveSlot);
            }
            else
            {
                Debug.LogError("Current Save Slot is not set!");
            }
        }
    }

    // Used for collectibles that can be accumulated. IGNORES THE NEXT SYSTEM
    // Checks the current name and accumIndex. If an item is already present or the
    // index is too high, nothing is added.
	public void LoadCollectiblet(string name, int accumIndex)
	{
        // Looks up the exact index and rejects it if that instance is already obtained; CheckItem
        // is told to ignore NextItem here.
        Item item = GetAccumulableItem(name, accumIndex);
  
        if (item == null)
        {
            Debug.LogError("Tried to add item " + name + " which wasn't found in AvailableItemList.");
            return;
        }

        item = CheckItem(item, CollectiblesObtained, true);

        if (item == null)
        {
            Debug.LogWarning("Tried to add item " + name + " which was already added.");
            return;
        }

        // Newly added items always start unused.
        item.hasBeenUsed = false;
        CollectiblesObtained.ObtainedItemList.Add(item);
    }

    // Checks both the next and nextnext (recursively) items to see if they are in the inventory.
    // If they are, tries to add them. If they are not, doesn't do nothing.
    // Then, it checks the current name. If an item is already present, nothing is added.
    // The accumIndex is calculated, since this version can't be used for accumulable items
	public void LoadCollectiblet(string name)
    {
        // Names containing Jellyfish use the jellyfish list. On success, the level's GET_JELLYFISH
        // event is unlocked without saving, and that event is what restores the jellyfish on load.
        if (name.Contains("Jellyfish"))
        {
            Item item = JellyfishObtained.AvailableItemList.Find(x => x.ItemName == name);

            if (item == null)
            {
                Debug.LogError("Tried to add item " + name + " which wasn't found in Jellyfish AvailableItemList.");
                return;
            }

            item = CheckItem(item, JellyfishObtained);

            if (item == null)
            {
                Debug.LogWarning("Tried to add jellyfish " + name + " which was already added.");
                return;
            }

            // A found level without a case here adds the jellyfish but unlocks no event.
            switch (item.Level)
            {
                case Item.ItemFoundLevel.School:  
                    this.UnlockEvent(DreamUnlockables.SchoolEvent.SCHOOL_GET_JELLYFISH, false);
                    break;
                case Item.ItemFoundLevel.Shotengai:  
                    this.UnlockEvent(DreamUnlockables.ShotengaiEvent.SHOTENGAI_GET_JELLYFISH, false);  
                    break;
                case Item.ItemFoundLevel.Mall:  
                    this.UnlockEvent(DreamUnlockables.MallEvent.MALL_GET_JELLYFISH, false);
                    break;
                case Item.ItemFoundLevel.Docks:  
                    this.UnlockEvent(DreamUnlockables.DocksEvent.DOCKS_GET_JELLYFISH, false);
                    break;
                case Item.ItemFoundLevel.Field:  
                    this.UnlockEvent(DreamUnlockables.WildernessEvent.WILDERNESS_GET_JELLYFISH, false);
                    break;
                case Item.ItemFoundLevel.Sewers:  
                    this.UnlockEvent(DreamUnlockables.SewersEvent.SEWERS_GET_JELLYFISH, false);
                    break;
            }
            item.hasBeenUsed = false;
            JellyfishObtained.ObtainedItemList.Add(item);
            // The single-jellyfish achievement is requested for each new jellyfish. The
            // all-jellyfish achievement is requested once all six GET_JELLYFISH events are set.
            UnlockAchievement(SteamManager.Achievements.GET_JELLYFISH);
            
            if (this.HasUnlockedEvent(DreamUnlockables.SchoolEvent.SCHOOL_GET_JELLYFISH)
                && this.HasUnlockedEvent(DreamUnlockables.ShotengaiEvent.SHOTENGAI_GET_JELLYFISH)
                && this.HasUnlockedEvent(DreamUnlockables.MallEvent.MALL_GET_JELLYFISH)
                && this.HasUnlockedEvent(DreamUnlockables.DocksEvent.DOCKS_GET_JELLYFISH)
                && this.HasUnlockedEvent(DreamUnlockables.WildernessEvent.WILDERNESS_GET_JELLYFISH)
                && this.HasUnlockedEvent(DreamUnlockables.SewersEvent.SEWERS_GET_JELLYFISH))
            {
                UnlockAchievement(SteamManager.Achievements.GET_ALL_JELLYFISH);
            }
        }
        else if (name.Contains("ArtReward"))
        {
            Item item = ArtRewardsObtained.AvailableItemList.Find(x => x.ItemName == name);
            if (item == null)
            {
                Debug.LogError("Tried to add item " + name + " which wasn't found in ArtRewards AvailableItemList.");
                return;
            }

            item = CheckItem(item, ArtRewardsObtained);
            if (item == null)
            {
                Debug.LogWarning("Tried to add art reward " + name + " which was already added.");
                return;
            }
            item.hasBeenUsed = false;
            ArtRewardsObtained.ObtainedItemList.Add(item);
        }
        else
        {
            // Other names search the collectibles list. For a name shared by accumulable entries,
            // Find returns the first one, and CheckItem then walks NextItem past entries already
            // obtained.
            Item item = CollectiblesObtained.AvailableItemList.Find(x => x.ItemName == name);

            if (item == null)
            {
                Debug.LogError("Tried to add item " + name + " which wasn't found in AvailableItemList.");
                return;
            }

            item = CheckItem(item, CollectiblesObtained);

            if (item == null)
            {
                Debug.LogWarning("Tried to add item " + name + " which was already added.");
                return;
            }

            item.hasBeenUsed = false;
            CollectiblesObtained.ObtainedItemList.Add(item);
        }
    }

    // Checks both the next and nextnext (recursively) items to see if they are in the inventory.
    // If they are, tries to add them. If they are not, doesn't do nothing.
    // Then, it checks the current item.
	public void LoadCollectiblet(Item item)
    {
		// Same routing as the name overload, but by category. The general case matches the item by
		// reference and lets CheckItem follow NextItem only for non-accumulable items.
		if (item.Category == Item.ItemCategory.Jellyfish) {

			Item jellyfish = JellyfishObtained.AvailableItemList.Find(x => x.ItemName == item.ItemName);

			if (jellyfish == null) {
				Debug.LogError ("Tried to add item " + item.ItemName + " which wasn't found in Jellyfish AvailableItemList.");
				return;
			}

			jellyfish = CheckItem (jellyfish, JellyfishObtained);

			if (jellyfish == null) {
				Debug.LogWarning ("Tried to add jellyfish " + item.ItemName + " which was already added.");
				return;
			}
			switch (jellyfish.Level) {
			case Item.ItemFoundLevel.School:  
                    this.UnlockEvent(DreamUnlockables.SchoolEvent.SCHOOL_GET_JELLYFISH, false);
                    break;
			case Item.ItemFoundLevel.Shotengai:  
                    this.UnlockEvent(DreamUnlockables.ShotengaiEvent.SHOTENGAI_GET_JELLYFISH, false);
                    break;
			case Item.ItemFoundLevel.Mall:  
                    this.UnlockEvent(DreamUnlockables.MallEvent.MALL_GET_JELLYFISH, false);
                    break;
			case Item.ItemFoundLevel.Docks:  
                    this.UnlockEvent(DreamUnlockables.DocksEvent.DOCKS_GET_JELLYFISH, false);
                    break;
			case Item.ItemFoundLevel.Field:  
                    this.UnlockEvent(DreamUnlockables.WildernessEvent.WILDERNESS_GET_JELLYFISH, false);
                    break;
			case Item.ItemFoundLevel.Sewers:  
                    this.UnlockEvent(DreamUnlockables.SewersEvent.SEWERS_GET_JELLYFISH, false);
                    break;
			}
			jellyfish.hasBeenUsed = false;
			JellyfishObtained.ObtainedItemList.Add (jellyfish);
			UnlockAchievement (SteamManager.Achievements.GET_JELLYFISH);

			if (this.HasUnlockedEvent (DreamUnlockables.SchoolEvent.SCHOOL_GET_JELLYFISH)
                && this.HasUnlockedEvent(DreamUnlockables.ShotengaiEvent.SHOTENGAI_GET_JELLYFISH)
                && this.HasUnlockedEvent(DreamUnlockables.MallEvent.MALL_GET_JELLYFISH) 
                && this.HasUnlockedEvent(DreamUnlockables.DocksEvent.DOCKS_GET_JELLYFISH) 
                && this.HasUnlockedEvent(DreamUnlockables.WildernessEvent.WILDERNESS_GET_JELLYFISH) 
                && this.HasUnlockedEvent(DreamUnlockables.SewersEvent.SEWERS_GET_JELLYFISH)) {
				UnlockAchievement (SteamManager.Achievements.GET_ALL_JELLYFISH);
			}
		} else if (item.Category == Item.ItemCategory.Art) {

            Item art = ArtRewardsObtained.AvailableItemList.Find(x => x.ItemName == item.ItemName);
            if (art == null)
            {
                Debug.LogError("Tried to add item " + item.ItemName + " which wasn't found in ArtRewards AvailableItemList.");
                return;
            }
            art = CheckItem(art, ArtRewardsObtained);
            if (art == null)
            {
                Debug.LogWarning("Tried to add art reward " + item.ItemName + " which was already added.");
                return;
            }
            art.hasBeenUsed = false;
            ArtRewardsObtained.ObtainedItemList.Add(art);
        } else { 
			if (CollectiblesObtained.AvailableItemList.Find(x => x == item) == null) {
				Debug.LogError ("Tried to add item " + this.name + " which wasn't found in AvailableItemList.");
				return;
			}

			item = CheckItem (item, CollectiblesObtained, item.canBeAccumulated);

			if (item == null) {
				Debug.LogWarning ("Tried to add item " + this.name + " which was already added.");
				return;
			}

			item.hasBeenUsed = false;
			CollectiblesObtained.ObtainedItemList.Add (item);
		}
    }      

    /// <summary>
    /// Picks the list with the same name substrings as LoadCollectiblet and reports whether an
    /// obtained entry with that name exists.
    /// </summary>
    public bool HasObtainedCollectible(string itemName)
    {
        Item item;
        if (itemName.Contains("Jellyfish"))
            item = JellyfishObtained.ObtainedItemList.Find(x => x.ItemName == itemName);
        else if (itemName.Contains("ArtReward"))
            item = ArtRewardsObtained.ObtainedItemList.Find(x => x.ItemName == itemName);
        else 
            item = CollectiblesObtained.ObtainedItemList.Find(x => x.ItemName == itemName);

        if (item == null) {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Returns null for categories outside the four lists.
    /// </summary>
    public InventoryItemList GetItemInventory(Item item)
    {
        switch(item.Category)
        {
            case Item.ItemCategory.Effects:
                return EffectsObtained;
            case Item.ItemCategory.Collectibles:
                return CollectiblesObtained;
            case Item.ItemCategory.Jellyfish:
                return JellyfishObtained;
            case Item.ItemCategory.Art:
                return ArtRewardsObtained;
        }
        return null;
    }

    /// <summary>
    /// Counts obtained entries with the given name; an accumulable item with indices 0, 1 and 2
    /// obtained gives 3.
    /// </summary>
    public int GetCollectibleCount(string itemName)
    {
        int count = 0;
        foreach (Item item in CollectiblesObtained.ObtainedItemList)
        {
            if (item.ItemName == itemName)
            {
                count++;
            }
        }
        return count;
    }

    public int GetCollectibleCount(Item item)
    {
        int count = 0;
        foreach (Item itemChk in CollectiblesObtained.ObtainedItemList)
        {
            if (itemChk.ItemName == item.ItemName)
            {
                count++;
            }
        }
        return count;
    }

    public Item GetItemFromName(string ItemName)
    {
        if (ItemName.Contains("Jellyfish"))
        {
            return JellyfishObtained.AvailableItemList.Find(x => x.ItemName == ItemName);
        }
        else if (ItemName.Contains("ArtReward"))
        {
            return ArtRewardsObtained.AvailableItemList.Find(x => x.ItemName == ItemName);
        }
        return CollectiblesObtained.AvailableItemList.Find(x => x.ItemName == ItemName);
    }

    /// <summary>
    /// Sets the used flag and saves the slot. For accumulable items it changes up to
    /// numberOfItemsToSet obtained entries whose flag differs, or all of them when the count is
    /// negative; with three unused entries, (name, true, 2) changes two and returns 2. For other
    /// items it sets the flag on the available entry and returns 0.
    /// </summary>
    public int SetCollectibleUsed(string itemName, bool hasBeenUsed = true, int numberOfItemsToSet = -1)
    {        
        Item item = CollectiblesObtained.AvailableItemList.Find(x => x.ItemName == itemName);

        if (item == null)
        {
            Debug.LogError("Tried to set hasBeenUsed for item " + this.name + " which wasn't found in AvailableItemList.");
            return 0;
        }
        int itemsChanged = 0;
        if (item.canBeAccumulated)
        {
            foreach (Item itemChk in CollectiblesObtained.ObtainedItemList)
            {
                if (itemChk.ItemName == itemName && itemChk.hasBeenUsed != hasBeenUsed)
                {
                    if (numberOfItemsToSet < 0 || itemsChanged < numberOfItemsToSet)
                    {
                        itemsChanged++;
                        itemChk.hasBeenUsed = hasBeenUsed;
                    }
                }
            }
        }
        else
        {
            item.hasBeenUsed = hasBeenUsed;
        }
        if (CurrentSaveSlot != 0)
        {
            SaveProgressData(CurrentSaveSlot);
        }
        else
        {
            Debug.LogError("Current Save Slot is not set!");
        }
        return itemsChanged;
    }

    /// <summary>
    /// Reads the used flag of the first available entry with the name.
    /// </summary>
    public bool GetCollectibleUsed(string itemName, int accumulableIndex = 0)
    {        
        Item item = CollectiblesObtained.AvailableItemList.Find(x => x.ItemName == itemName);

        if (item == null)
        {
            Debug.LogError("Tried to get hasBeenUsed for item " + itemName + " which wasn't found in AvailableItemList.");
            return false;
        }

        return item.hasBeenUsed;
    }

    /// <summary>
    /// Counts the used obtained entries of an accumulable item. Unknown or non-accumulable names
    /// give 0 with an error.
    /// </summary>
    public int GetAccumulableCollectibleUsed(string itemName)
    {        
        Item item = CollectiblesObtained.AvailableItemList.Find(x => x.ItemName == itemName);

        if (item == null)
        {
            Debug.LogError("Tried to get hasBeenUsed for item " + itemName + " which wasn't found in AvailableItemList.");
            return 0;
        }
        if (item.canBeAccumulated)
        {
            int itemsChanged = 0;
            foreach (Item itemChk in CollectiblesObtained.ObtainedItemList)
            {
                if (itemChk.ItemName == itemName && itemChk.hasBeenUsed)
                {
                    itemsChanged++;
                }
            }
            return itemsChanged;
        }
        Debug.LogError("Specified item " + itemName + " is not accumulable");
        return 0;
    }

    /// <summary>
    /// Achievements are requested only when a SteamManager instance exists; otherwise a warning is
    /// logged.
    /// </summary>
    public void UnlockAchievement(SteamManager.Achievements achievement)
    {
        if (SteamManager.Instance != null)
        {
            SteamManager.Instance.UnlockAchievement(achievement);
        }
        else
        {
            Debug.LogWarning("Couldn't unlock achievement because there is no Steam Manager instance.");
        }
    }

    /// <summary>
    /// Maps a scene name to its diary level by substring, and each mapped level adds its page and
    /// saves. School and docks scenes also unlock their start events. The first match in the
    /// else-if chain wins, but Heart_ is tested separately, so a name containing both a chain
    /// prefix and Heart_ adds two pages.
    /// </summary>
    void AddLevelToDiaryFromSceneName(string sceneName)
    {
        if (sceneName.Contains("School_"))
        {
            AddLevelToDiary(DreamUnlockables.DreamLevel.SCHOOL_LEVEL_UNLOCKS);
            this.UnlockEvent(DreamUnlockables.SchoolEvent.SCHOOL_START_SCHOOL, true);
        } 
        else if (sceneName.Contains("Mall_"))
        {
            AddLevelToDiary(DreamUnlockables.DreamLevel.MALL_LEVEL_UNLOCKS);
        } 
        else if (sceneName.Contains("Street_"))
        {
            AddLevelToDiary(DreamUnlockables.DreamLevel.STREET_LEVEL_UNLOCKS);
        } 
        else if (sceneName.Contains("Basement_"))
        {
            AddLevelToDiary(DreamUnlockables.DreamLevel.BASEMENT_LEVEL_UNLOCKS);
        }
        else if (sceneName.Contains("Docks_"))
        {
            AddLevelToDiary(DreamUnlockables.DreamLevel.DOCKS_LEVEL_UNLOCKS);
            this.UnlockEvent(DreamUnlockables.DocksEvent.DOCKS_START_LEVEL, true);
        } 
        else if (sceneName.Contains("Shotengai_"))
        {
            AddLevelToDiary(DreamUnlockables.DreamLevel.SHOTENGAI_LEVEL_UNLOCKS);
        }
        else if (sceneName.Contains("Wilderness_") || sceneName.Contains("Fields_"))
        {
            AddLevelToDiary(DreamUnlockables.DreamLevel.WILDERNESS_LEVEL_UNLOCKS);
        } 
        else if (sceneName.Contains("Sewers_"))
        {
            AddLevelToDiary(DreamUnlockables.DreamLevel.SEWERS_LEVEL_UNLOCKS);
        }

        if (sceneName.Contains("Heart_"))
        {
            AddLevelToDiary(DreamUnlockables.DreamLevel.HEART_LEVEL_UNLOCKS);
        }
    }

    // Used only to keep text on note page and some other scripts, since the data was saved
    // to local variables in those scripts. We need to pre-load the scene in the 
    // menus ONLY in order to keep the text matched on them.
	public void SetNoFadeNoLoad(bool skipFade = true, bool skipLoad = true)
	{
        // Passing (true, true) makes the next load skip the delay, loading image, fade and time
        // freeze. Passing (false, true) keeps the fade but hides the loading image, and skipFade
        // without skipLoad changes nothing. SetSceneActiveOnLoad clears both flags when it ends.
        if (skipFade && skipLoad)
        {
            YesFadeNoLoad = false;
            NoFadeNoLoad = true;
        }
        else if (skipLoad)
        {
            NoFadeNoLoad = false;
            YesFadeNoLoad = true;
        }
	}

	/// <summary>
	/// C# chooses this overload when only a name is passed. It refuses a load while another one
	/// runs, saves the current slot and may swap in TheRoom. It then adds any diary page, starts
	/// the transition with the old scene name, records that name in LastScenes and makes the new
	/// one current.
	/// </summary>
	public void LoadNewScene(string NewScene)
    {
        if (AlreadyLoadingScene)
        {
            Debug.LogWarning("Tried to start a new scene load while already loading a different scene! Cancelling the newest one.");
            return;
        }
        AlreadyLoadingScene = true;
		if (CurrentSaveSlot != 0)
        {
            SaveProgressData(CurrentSaveSlot);
		}
        else
        {
			Debug.LogError("Current Save Slot is not set!");
        }

        // A Random.Range(0, 100) value below TheRoomProbability × 100 gives the configured chance;
        // 0.01 means values under 1, which is 1%.
        if (NewScene == "Room Dream Version" &&
            UnityEngine.Random.Range(0f, 100f) < TheRoomProbability * 100f)
        {
            NewScene = "TheRoom";
        }

        AddLevelToDiaryFromSceneName(NewScene);

		// The coroutine receives the old name before CurrentSceneName changes. It runs
		// synchronously up to its first yield, so inputs are already blocked when this method
		// returns.
		StartCoroutine(SetSceneActiveOnLoad(CurrentSceneName, NewScene));

        if (LastScenes == null)
        {
            LastScenes = new LinkedList<string>();
        }

        // Newest name first, trimmed to LastScenesMaxSize from the oldest end.
        LastScenes.AddFirst(CurrentSceneName);

        if (LastScenes.Count > LastScenesMaxSize)
        {
            LastScenes.RemoveLast();
        }

        CurrentSceneName = NewScene;
    }

	/// <summary>
	/// Overload with an initial delay and a fade speed multiplier. It blocks diary popups even
	/// before checking for a running load, and does the TheRoom swap before saving. Otherwise it
	/// follows the same steps as the single-argument version.
	/// </summary>
	public void LoadNewScene(string NewScene, float InitialDelay = 0f, float FadeInSpeedModifire = 1f)
	{
        // Avoids opening diaries etc during the fade when loading a scene from the menu
        CanvasManager.Instance.OtherPopupOpen = true;
        if (AlreadyLoadingScene)
        {
            Debug.LogWarning("Tried to start a new scene load while already loading a different scene! Cancelling the newest one.");
            return;
        }
        AlreadyLoadingScene = true;
        if (NewScene == "Room Dream Version" &&
            UnityEngine.Random.Range(0f, 100f) < TheRoomProbability * 100f)
        {
            NewScene = "TheRoom";
        }

        if (CurrentSaveSlot != 0)
		{
			SaveProgressData(CurrentSaveSlot);
		}
        else
        {
			Debug.LogError("Current Save Slot is not set!");
        }

        AddLevelToDiaryFromSceneName(NewScene);

		StartCoroutine(SetSceneActiveOnLoad(CurrentSceneName, NewScene, InitialDelay, FadeInSpeedModifire));

		if (LastScenes == null)
		{
			LastScenes = new LinkedList<string>();
		}

		LastScenes.AddFirst(CurrentSceneName);

		if (LastScenes.Count > LastScenesMaxSize) 
		{
			LastScenes.RemoveLast();
		}

        CurrentSceneName = NewScene;
	}

    /// <summary>
    /// Starts FadeOutCR, which lowers the overlay's alpha to reveal the scene. Passing a sprite
    /// switches the fade to the custom image.
    /// </summary>
    public void FadeOut(float speed, float delay = 0f, bool reenableInputsWhenDone = true, Sprite CustomFadeSprite = null)
    {
        if (CustomFadeSprite != null) {
            CustomFadeImage.sprite = CustomFadeSprite;
        }
        StartCoroutine(FadeOutCR(speed, delay, reenableInputsWhenDone, CustomFadeSprite != null));
    }

	/// <summary>
	/// Starts FadeInCR, which raises the alpha to cover the screen. Inputs stay blocked afterwards
	/// unless reenableInputsWhenDone is set.
	/// </summary>
	public void FadeIn(float speed, float delay = 0f, bool reenableInputsWhenDone = false, Sprite CustomFadeSprite = null)
    {
        if (CustomFadeSprite != null) {
            CustomFadeImage.sprite = CustomFadeSprite;
        }
        StartCoroutine(FadeInCR(speed, delay, reenableInputsWhenDone, CustomFadeSprite != null));
    }

    // Exclusively the fades using the custom image
    public void CustomFadeOut(float speed, float delay = 0f, bool reenableInputsWhenDone = true)
    {
        StartCoroutine(FadeOutCR(speed, delay, reenableInputsWhenDone, true));
    }

    public void CustomFadeIn(float speed, float delay = 0f, bool reenableInputsWhenDone = false)
    {
        StartCoroutine(FadeInCR(speed, delay, reenableInputsWhenDone, true));
    }

    public void OpenInGameDiary()
    {
        InGameDiaryPanel.SetActive(true);
    }
    
    /// <summary>
    /// Sets the diary menu's options before activating it, so they are in place when it is enabled;
    /// ObjectToReenable is handed to the menu as the object to re-enable when it closes.
    /// </summary>
    public void OpenInGameDiary(
        InGameDiaryMenu.DiaryType diaryType = InGameDiaryMenu.DiaryType.SAVE_AND_UNLOCKS, 
        bool showCircleMaskAnimations = false, 
        bool showFadeBlurAnimations = true, 
        GameObject ObjectToReenable = null)
    {
        InGameDiaryPanel.GetComponent<InGameDiaryMenu>().ThisDiaryType = diaryType;
        InGameDiaryPanel.GetComponent<InGameDiaryMenu>().ShowFadeBlurAnimations = showFadeBlurAnimations;
        InGameDiaryPanel.GetComponent<InGameDiaryMenu>().ShowCircleAnimations = showCircleMaskAnimations;
        InGameDiaryPanel.GetComponent<InGameDiaryMenu>().ObjectToReenableWhenClosing = ObjectToReenable;
        InGameDiaryPanel.SetActive(true);
    }

    /// <summary>
    /// The new-game and load-game diaries are given the main menu panel as the object to re-enable
    /// when they close.
    /// </summary>
    public void OpenNewGameDiary()
    {
        OpenInGameDiary(InGameDiaryMenu.DiaryType.ONLY_NEW, false, true, MainMenuPannel);
    }

    public void OpenLoadGameDiary()
    {
        OpenInGameDiary(InGameDiaryMenu.DiaryType.ONLY_LOAD, false, true, MainMenuPannel);
    }

    public void OpenUnlockablesDiary()
    {
        OpenInGameDiary(InGameDiaryMenu.DiaryType.ONLY_UNLOCKS, true, true);
    }

    /// <summary>
    /// Gives the circle mask the player's animator and shows it; SetSceneActiveOnLoad hides it
    /// again on the next transition.
    /// </summary>
    public void StartPinchCircleMask(Animator PlayerAnimatorRef)
    {
        if (PinchCircleMask == null) 
        {
            Debug.LogWarning("PinchCircleMask is null on GameManager, so the animations won't be able to start.");
            return;
        }
        PinchCircleMask.SetPlayerAnimatorReference(PlayerAnimatorRef);
        PinchCircleMask.gameObject.SetActive(true);
    }

    public void StartUboaVignette()
    {
        if (UboaVignette == null) 
        {
            Debug.LogWarning("UboaVignette is null on GameManager, so the animations won't be able to start.");
            return;
        }
        UboaVignette.gameObject.SetActive(true);
    }

    /// <summary>
    /// Changes the fade colour while keeping its current alpha, and gives the loading image the
    /// inverted colour, so a black fade makes it white.
    /// </summary>
    public void SetFadeColor(Color newFadeColor)
    {
        FadeImage.color = new Color(newFadeColor.r, newFadeColor.g, newFadeColor.b, FadeImage.color.a);
        LoadingImage.GetComponent<Image>().color = new Color(1f - newFadeColor.r, 1f - newFadeColor.g, 1f - newFadeColor.b, 1);
    }

    /// <summary>
    /// Sets up the collectible selection menu, then shows it. Callers poll
    /// HasCollectibleSelectionFinished and read the result with GetFinalSelectedCollectible.
    /// </summary>
    public void StartCollectibleSelection(
        Item RequiredItem = null,
        InventoryCollectablesMenu.endCallback correctCallback = null,
        InventoryCollectablesMenu.endCallback wrongCallback = null,
        InventoryCollectablesMenu.endCallback alwaysCallback = null,
        InventoryCollectablesMenu.endCallback cancelCallback = null,
        float timeToWaitAfterClosing = 2f,
        bool alwaysReenableInputsAfterFinished = false)
    {
        CurrentCollectiblesInventoryPanel.GetComponent<InventoryCollectablesMenu>().AlwaysReenableInputs = alwaysReenableInputsAfterFinished;
        CurrentCollectiblesInventoryPanel.GetComponent<InventoryCollectablesMenu>().TimeDisabledAfterClosing = timeToWaitAfterClosing;
        CurrentCollectiblesInventoryPanel.GetComponent<InventoryCollectablesMenu>().SetCallbacks(correctCallback, wrongCallback, alwaysCallback, cancelCallback);
        CurrentCollectiblesInventoryPanel.GetComponent<InventoryCollectablesMenu>().RequiredItemReference = RequiredItem;
        CurrentCollectiblesInventoryPanel.SetActive(true);
    }

    public void StartCartridgeSelection(
        InventorySpecificItemsMenu.endCallback alwaysCallback = null,
        InventorySpecificItemsMenu.endCallback cancelCallback = null)
    {
        CartridgeSelectionPanel.GetComponent<InventorySpecificItemsMenu>().SetCallbacks(alwaysCallback, cancelCallback);
        CartridgeSelectionPanel.SetActive(true);
    }

    public Item GetFinalSelectedCollectible()
    {
        return CurrentCollectiblesInventoryPanel.GetComponent<InventoryCollectablesMenu>().FinalSelection;
    }

    public bool HasCollectibleSelectionFinished()
    {
        return CurrentCollectiblesInventoryPanel.GetComponent<InventoryCollectablesMenu>().MenuIsClosed;
    }

    /// <summary>
    /// Loads the minigame's saved settings before showing it. Callers poll
    /// HasCombineMiniGameFinished and then GetCombineMiniGameResult.
    /// </summary>
    public void StartCombineMinigame(string savedName)
    {
        CombineMiniGame.GetComponent<CombineMinigame>().SetCurrentSettingsFromSaved(savedName);
        CombineMiniGame.SetActive(true);
    }

    public bool GetCombineMiniGameResult()
    {
        return CombineMiniGame.GetComponent<CombineMinigame>().MinigameCompleted;
    }

    public bool HasCombineMiniGameFinished()
    {
        return CombineMiniGame.GetComponent<CombineMinigame>().MenuIsClosed;
    }

    /// <summary>
    /// Gives false when there is no canvas manager.
    /// </summary>
    public bool IsMenuOpen()
    {
        if (canvasManager == null)
        {
            Debug.LogError("Can't check for open menus without the canvas manager.");
            return false;
        }
        return canvasManager.IsMenuOpen();
    }

	/// <summary>
	/// Returns the first item along the NextItem chain that isn't obtained yet, or null. If A is
	/// obtained and A.NextItem is B, B is returned when B isn't obtained; if B is obtained too and
	/// has no next item, the result is null. With ignoreNexts set, only the given item is checked.
	/// </summary>
	public Item CheckItem(Item i, InventoryItemList InventoryList, bool ignoreNexts = false)
    {
        if (InventoryList.ObtainedItemList.Exists(x => x == i))
        {
            if (i.NextItem != null && !ignoreNexts)
            {
                return CheckItem(i.NextItem, InventoryList);
            }
            return null;
        }
        return i;
    }

	#region SCENE_MANAGMENT
    /// <summary>
    /// Performs a scene switch. It resets per-level state, blocks input, fades to opaque with time
    /// frozen, unloads the old scene and loads the new one additively. It then makes the new scene
    /// active, fades back and re-enables input. AlreadyLoadingScene is cleared only at the very
    /// end, so another load is refused until this one finishes.
    /// </summary>
    IEnumerator SetSceneActiveOnLoad(string _currentSceneName, string _nextScene, float InitialDelay = 0f, float FadeInSpeedModifire = 1f)
    {
		Debug.Log ("Starting load of new scene " + _nextScene + " from " + _currentSceneName);
		// A zero multiplier would keep the fade from progressing, so it is treated as 1.
		if (FadeInSpeedModifire == 0f) FadeInSpeedModifire = 1f;

		// Leaving the mall or the docks forgets their saved spawn points.
		if (!_nextScene.Contains ("Mall")) {
			CharacterController3D.ClearVisitedMallFlag ();
			ResetLevelSavedSpawnInfo(DreamUnlockables.DreamSubLevel.MALL_MAIN);
		}

		if (!_nextScene.Contains ("Docks")) {
			ResetLevelSavedSpawnInfo(DreamUnlockables.DreamSubLevel.DOCKS_MAIN);
			ResetLevelSavedSpawnInfo(DreamUnlockables.DreamSubLevel.DOCKS_LIGHTHOUSE);
		}

		// Entering Room turns mafuraIsOn off and relocks the street secret trigger without saving.
		if (_nextScene == "Room") {
			Mafurakontroller.mafuraIsOn = false;
			this.LockEvent(DreamUnlockables.StreetEvent.STREET_SECRET_TRIGGER, false);
			if (_currentSceneName != "Street_Intro") {
				ShowTitleOnRoom = false;
			}

			// A wake-up animation is chosen from the scene being left only when no action was set,
			// as after a reset; loading a save sets Save beforehand, which skips this.
			if (StartHandler.GetLastAction () == RoomAction.Invalid) {
				Debug.Log ("Waking up from scene: " + _currentSceneName);
				switch (_currentSceneName) {
				case "Mall_WareHouse":
				case "Docks_Poniko_Room":
					StartHandler.SetLastAction (RoomAction.SleepViolent);
					Debug.Log("setting up violent wake up animation");
					break;
				case "Street_Intro":
					StartHandler.SetLastAction (RoomAction.SleepViolentIdle);
					break;
				default:
					StartHandler.SetLastAction (RoomAction.Sleep);
					Debug.Log("setting up normal wake up animation");
					break;
				}
			}
		}

        // Inputs stay blocked until the end of the transition.
        InputManager.DeactiveInputs = true;
        InputManager.ResetInputs();

		// Pinch is disabled in these five scenes and enabled in every other.
		if (_nextScene == "AoOniMainGame" || _nextScene == "Street_Intro" || _nextScene == "TheRoom" || _nextScene == "Room" || _nextScene == "WitchGame")
        {
            InputManager.Instance.PinchDisabled = true;
        }
        else
        {
            InputManager.Instance.PinchDisabled = false;
        }
		// Each frame this loop adds a fixed amount without deltaTime, so it keeps advancing while
		// timeScale is 0.
		if (!NoFadeNoLoad) {
            yield return new WaitForSeconds(InitialDelay);
			if (!YesFadeNoLoad) {
				LoadingImage.SetActive (true);
			}
			// Time stays frozen through the unload and load, and resumes once the new scene is
			// active.
			Time.timeScale = 0f;
			FadeImage.enabled = true;
			while (FadeImage.color.a <= 1.0f) {
				FadeImage.color += ColorSpeed * SceneLoadFadeSpeed * FadeInSpeedModifire;
				yield return null;
			}
		}
		// The old scene is fully unloaded before the new one starts loading.
		AsyncOperation start = SceneManager.UnloadSceneAsync(_currentSceneName);

		while (!start.isDone) {
			yield return null ;
		}

		// The previous level's audio is faded only after its scene has unloaded.
		StopAudioManagers ();

		// Restores the item-get colour if SetItemGetTextColor changed it.
		if (ItemGetTextModified) {
			SetItemGetTextColor (DefaultItemGetTextColorText);
			ItemGetTextModified = false;
		}

		// With the old scene gone, no scene listener exists, so the dummy listener covers the gap
		// until the new scene is loaded.
		DummyAudioListener.enabled = true;
		// Unused assets are released unless fading is skipped or the room wake-up is one of the
		// violent ones.
		if(!NoFadeNoLoad && StartHandler.GetLastAction() != RoomAction.SleepViolent && StartHandler.GetLastAction() != RoomAction.SleepViolentIdle)
			yield return Resources.UnloadUnusedAssets ();
        if (PinchCircleMask != null)
            PinchCircleMask.gameObject.SetActive(false);
        if (UboaVignette != null)
            UboaVignette.gameObject.SetActive(false);

        // This lets the game know it's free to open the diaries
        CanvasManager.Instance.OtherPopupOpen = false;

		// The new scene is looked up by name right after its load starts and polled until it is
		// loaded.
		SceneManager.LoadSceneAsync(_nextScene, LoadSceneMode.Additive);
		Scene m_NextSceneEnum = SceneManager.GetSceneByName(_nextScene);

		while(!m_NextSceneEnum.isLoaded){
		    yield return null;
		}

		DummyAudioListener.enabled = false;
		SceneManager.SetActiveScene (m_NextSceneEnum);
		Time.timeScale = 1f;
		yield return null;

		if (!NoFadeNoLoad) {
			LoadingImage.SetActive (false);
			// The fade back ignores the speed modifier.
			while (FadeImage.color.a >= 0.0f) {
				FadeImage.color -= ColorSpeed * SceneLoadFadeSpeed;
				yield return null;
			}
		}
        // Any fade colour set for this transition is reset to black.
        SetFadeColor(Color.black);

		// On the main menu, each pass clears the selection, waits a frame, activates the panel and
		// selects the resume button, repeating until the panel is active.
		if (m_NextSceneEnum.name == "MainMenuBackGround")
        {
            while (!MainMenuPannel.activeSelf)
            {
                EventSystem es = FindObjectOfType<EventSystem>();
                es.SetSelectedGameObject(null);
                yield return null;
                MainMenuPannel.SetActive(true);
                es.SetSelectedGameObject(ResumeButton);
            }


			if (EnableMainMenuBG) {
				GameObject.Find ("MainMenuBGParent").transform.GetChild(0).gameObject.SetActive (true);
			}

        }


        // Input, movement and effects are re-enabled, and the transition flags cleared, only after
        // everything else is done.
        FadeImage.enabled = false;
		InputManager.AllowReenablingInputs = true;
		InputManager.AllowReenablingMovements = true;
		InputManager.AllowReactivatingEffects = true;
		InputManager.ResetInputs();
        InputManager.DeactiveInputs = false;
		InputManager.DisableMovements = false;
		InputManager.DeactivateEffects = false;

		NoFadeNoLoad = false;
		YesFadeNoLoad = false;
		AlreadyLoadingScene = false;
		PlayDeathAudio.PlayDeathAudioInstance.End ();
	}

	/// <summary>
	/// Startup load of the first scene: loads it additively, waits until it is loaded, makes it
	/// active, fades the overlay out with deltaTime and then hides it.
	/// </summary>
	IEnumerator SetStartActive(string _startScene) {
		AsyncOperation start = SceneManager.LoadSceneAsync (_startScene, LoadSceneMode.Additive);
		Scene m_StartSceneEnum = SceneManager.GetSceneByName (_startScene);
		start.allowSceneActivation = true;
		while (!m_StartSceneEnum.isLoaded) {
			yield return null;
		}
		SceneManager.SetActiveScene (m_StartSceneEnum);
		while (FadeImage.color.a >= 0.0f) {
			FadeImage.color -= ColorSpeed * Time.deltaTime;
			yield return null;
		}
		FadeImage.enabled = false;
	}
    #endregion
    #region FADING

    /// <summary>
    /// True while either fade coroutine runs.
    /// </summary>
    public bool IsFading { get { return FadingIn || FadingOut; } }
    /// <summary>
    /// Fades the image towards opaque. Starting a fade-out clears FadingIn and sets FadingOut,
    /// which makes this loop exit at its next check, so the newest fade wins. Inputs are blocked
    /// again every frame so other code can't re-enable them mid-fade. The delay uses unscaled time,
    /// but the step uses Time.deltaTime, so at speed 1 alpha grows by 0.001 per second of scaled
    /// time.
    /// </summary>
    IEnumerator FadeInCR(float speed, float delay, bool reenableInputsWhenDone = false, bool UseCustomImage = false)
    {
        FadingOut = false;
        FadingIn = true;
        Image fadeImg = UseCustomImage ? CustomFadeImage : FadeImage;
        InputManager.DeactiveInputs = true;
        float time = 0f;
        while (time < delay)
        {
            InputManager.DeactiveInputs = true;
            time += Time.unscaledDeltaTime;
            if (FadingOut) yield break;
            else yield return null;
        }

        // A missing image ends the fade at once with inputs re-enabled.
        if (fadeImg == null) {
            InputManager.DeactiveInputs = false;
            yield break;
        }

        fadeImg.enabled = true;
        while (fadeImg.color.a <= 1.0f)
        {
            InputManager.DeactiveInputs = true;
            fadeImg.color += ColorSpeed * speed * Time.deltaTime;
            if (FadingOut) yield break;
            else yield return null;
        }

        if (reenableInputsWhenDone)
            InputManager.DeactiveInputs = false;

        // FadingIn is cleared here only when the fade completes normally; a cancelled fade leaves
        // the flags to the coroutine that cancelled it.
        FadingIn = false;
        yield return true;
    }

    /// <summary>
    /// Fades the image towards transparent with the same cancel and input rules as FadeInCR. When
    /// done, it disables the image and resets the fade colour to black.
    /// </summary>
    IEnumerator FadeOutCR(float speed, float delay, bool reenableInputsWhenDone = true, bool UseCustomImage = false)
    {
        FadingIn = false;
        FadingOut = true;
        Image fadeImg = UseCustomImage ? CustomFadeImage : FadeImage;
        InputManager.DeactiveInputs = true;
        float time = 0f;
        while (time < delay)
        {
            InputManager.DeactiveInputs = true;
            time += Time.unscaledDeltaTime;
            if (FadingIn) yield break;
            else yield return null;
        }

        if (fadeImg == null) {
            InputManager.DeactiveInputs = false;
            yield break;
        }


        while (fadeImg.color.a >= 0.0f)
        {
            InputManager.DeactiveInputs = true;
            fadeImg.color -= ColorSpeed * speed * Time.deltaTime;
            if (FadingIn) yield break;
            else yield return null;
        }
        fadeImg.enabled = false;
        Debug.Log("Resetting fade color to black");
        Instant.SetFadeColor(Color.black);

        if (reenableInputsWhenDone)
            InputManager.DeactiveInputs = false;

        FadingOut = false;
        yield return null;
    }
    #endregion

    #region PlayerSpawnHandler
    /// <summary>
    /// Copies the transforms' position and rotation at the moment of the call, so later movement
    /// doesn't change the saved spawn.
    /// </summary>
    public void SavePlayerSpawnInfo(
            DreamUnlockables.DreamSubLevel level,
            Transform playerPosition,
            Transform cameraPosition,
            List<string> gameObjectsToActivate = null,
            List<string> gameObjectsToDeactivate = null
        )
    {
        SavePlayerSpawnInfo(
            level,
            playerPosition.position,
            playerPosition.rotation,
            cameraPosition.position,
            cameraPosition.rotation,
            gameObjectsToActivate,
            gameObjectsToDeactivate);
    }

    public void SavePlayerSpawnInfo(
            DreamUnlockables.DreamSubLevel level,
             Vector3 playerPosition,
            Quaternion playerRotation,
            Vector3 cameraPosition,
            Quaternion cameraRotation,
            List<string> gameObjectsToActivate = null,
            List<string> gameObjectsToDeactivate = null
        )
    {
        SpawnHandler.AddSpawnInfo(level, playerPosition, playerRotation, cameraPosition, cameraRotation, gameObjectsToActivate, gameObjectsToDeactivate);
    }

    public void ResetPlayerSpawnInfo(DreamUnlockables.DreamSubLevel level)
    {
        SpawnHandler.ResetSpawnInfo(level);
    }

    /// <summary>
    /// Returns null for INVALID_LEVEL or before Start has created the handler; otherwise it returns
    /// whatever the handler holds for the level.
    /// </summary>
    public PlayerSpawnHandler.SpawnInfo? GetSavedPlayerSpawnInfo(DreamUnlockables.DreamSubLevel level)
    {
        if (level == DreamUnlockables.DreamSubLevel.INVALID_LEVEL)
        {
            Debug.LogError("Tried to read playerspawn info from an invalid level " + level.ToString());
            return null;
        }

        if (SpawnHandler == null)
        {
            Debug.LogError("SpawnHandler is null! Can't read saved player spawn info!");
            return null;
        }
        return SpawnHandler.GetSpawnInfo(level);
    }

    public void ResetAllSavedSpawnInfo()
    {
        SpawnHandler.ResetSpawnInfo(); 
    }

    public bool ResetLevelSavedSpawnInfo(DreamUnlockables.DreamSubLevel level)
    {
        return SpawnHandler.ResetSpawnInfo(level);
    }

    /// <summary>
    /// Moves the object named Player and the main camera to the saved spawn; nothing happens when
    /// no spawn is saved.
    /// </summary>
    public void SetPlayerSpawnFromSaved(DreamUnlockables.DreamSubLevel level)
    {
        PlayerSpawnHandler.SpawnInfo? pos = GetSavedPlayerSpawnInfo(level);
        if (pos.HasValue)
        {
            Transform myPlayer = GameObject.Find("Player").transform;
            myPlayer.position = pos.Value.PlayerPos;
            myPlayer.rotation = pos.Value.PlayerRot;

            Transform myCamera = Camera.main.transform;
            myCamera.position = pos.Value.CameraPos;
            myCamera.rotation = pos.Value.CameraRot;
        }
    }
    #endregion

    #region GET_INPUTS
    /// <summary>
    /// These read the module's current button names, so they follow the language and controller
    /// mapping. WitchShootButton reports the submit button on every frame it is held, not only on
    /// the frame it is pressed.
    /// </summary>
    public bool GetMenuCancelButtonDown()
    {
        return Input.GetButtonDown(standaloneInputModule.cancelButton);
    }

    public bool GetMenuSubmitButtonDown()
    {
        return Input.GetButtonDown(standaloneInputModule.submitButton);
    }

    public bool WitchShootButton()
    {
        return Input.GetButton(standaloneInputModule.submitButton);
    }
    #endregion
    /// <summary>
    /// Repeats Start's mapping on the assigned module only. ChangeLanguage doesn't remap input, so
    /// this is what applies a new language or controller type to menu navigation.
    /// </summary>
    public void UpdateInputModule()
    {
        if (CurrentGameSettings.CurrentLanguage == "日本語")
        {
            switch (InputManager.CurrentControllerType)
            {
                case InputManager.ControllerTypes.PS4:
                    {
                        standaloneInputModule.horizontalAxis = "MainMenuXAxisPS4";
                        standaloneInputModule.verticalAxis = "MainMenuYAxisPS4";
                        standaloneInputModule.submitButton = "MenuSubmitJapanesePS4";
                        standaloneInputModule.cancelButton = "MenuCancelJapanesePS4";
                        break;
                    }
                default:
                    {
                        standaloneInputModule.horizontalAxis = "MainMenuXAxis";
                        standaloneInputModule.verticalAxis = "MainMenuYAxis";
                        standaloneInputModule.submitButton = "MenuSubmitJapanese";
                        standaloneInputModule.cancelButton = "MenuCancelJapanese";
                        break;
                    }
            }
        }
        else
        {
            switch (InputManager.CurrentControllerType)
            {
                case InputManager.ControllerTypes.PS4:
                {
                    standaloneInputModule.horizontalAxis = "MainMenuXAxisPS4";
                    standaloneInputModule.verticalAxis = "MainMenuYAxisPS4";
                    standaloneInputModule.submitButton = "MenuSubmitPS4";
                    standaloneInputModule.cancelButton = "MenuCancelPS4";
                    break;
                }
                default:
                {
                    standaloneInputModule.horizontalAxis = "MainMenuXAxis";
                    standaloneInputModule.verticalAxis = "MainMenuYAxis";
                    standaloneInputModule.submitButton = "MenuSubmit";
                    standaloneInputModule.cancelButton = "MenuCancel";
                    break;
                }
             }
        }
    }

    /// <summary>
    /// Forwards the value to the static InputManager flag.
    /// </summary>
    public void AllowReenablingInputs(bool value)
    {
        InputManager.AllowReenablingInputs = value;
    }
}
