// Builds in code what the game's PersistentScene holds (no scene files exist): the managers object
// with GameManagerScript and the managers it finds, its inspector references, the menu canvases and
// the assets they point at. The example program and the tests launch the game through it.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.EventSystems;
using UnityEngine.PostProcessing;
using UnityEngine.UI;

/// <summary>
/// Every call builds fresh objects and keeps no state between calls; Build and MainMenuBackGround
/// only ever run through the builders that Launch registers under their scene names.
/// </summary>
public static class PersistentScene
{
    /// <summary>
    /// The same string is used both to register the builder and to load the first scene, so the two
    /// have to stay equal.
    /// </summary>
    public const string Name = "PersistentScene";

    /// <summary>
    /// Eleven entries. CreateTranslations copies them into languageNames and adds one font size and
    /// one Font for each entry, so those three lists always have the same length and share the same
    /// index order.
    /// </summary>
    public static readonly string[] Languages =
    {
        "English", "日本語", "繁体字", "簡体字", "韓国語", "フランス語", "イタリア語", "ドイツ語", "スペイン語", "ポルトガル語", "ロシア語"
    };

    /// <summary>Registers PersistentScene and launches it, as the engine does with the first scene of a build.</summary>
    public static GameManagerScript Launch()
    {
        // Both builders are registered before LoadFirstScene is called with Name. The lambdas hold
        // off building until the host calls them, so registering them creates no objects.
        EngineHost.RegisterScene(Name, () => Build());
        EngineHost.RegisterScene("MainMenuBackGround", () => MainMenuBackGround());
        EngineHost.LoadFirstScene(Name);
        // The static is read only after LoadFirstScene has returned, so the caller gets whatever
        // the load left in GameManagerScript.Instant.
        return GameManagerScript.Instant;
    }

    /// <summary>
    /// With a null parent the object is a scene root. Passing false to SetParent keeps the new
    /// object's local values rather than its world position. With active false, the object is
    /// created switched off, so components can be added and wired before anything turns it on.
    /// </summary>
    public static GameObject Child(GameObject parent, string name, bool active = true)
    {
        GameObject go = new GameObject(name);
        if (parent != null)
            go.transform.SetParent(parent.transform, false);
        go.SetActive(active);
        return go;
    }

    static Text TextChild(GameObject parent, string name)
    {
        // Returns the Text component rather than the GameObject, so callers can store the Text
        // directly in an inspector-style field.
        return Child(parent, name).AddComponent<Text>();
    }

    static Slider SliderChild(GameObject parent, string name)
    {
        // Every slider built here covers 0 to 1, so the settings values stored in them have to fit
        // that range.
        Slider slider = Child(parent, name).AddComponent<Slider>();
        slider.minValue = 0f;
        slider.maxValue = 1f;
        return slider;
    }

    /// <summary>A Diary object with Slot1..Slot5, each holding the texts GameManagerScript and InGameDiaryMenu write.</summary>
    static GameObject[] DiarySlots(GameObject parent, params string[] texts)
    {
        // All slots sit under one Diary object. Names run from 1 while array indexes run from 0:
        // with TotalSaveSlots at 5 this gives Slot1 to Slot5 in slots[0] to slots[4].
        GameObject diary = Child(parent, "Diary");
        GameObject[] slots = new GameObject[GameManagerScript.TotalSaveSlots];
        for (int i = 1; i <= GameManagerScript.TotalSaveSlots; i++)
        {
            GameObject slot = Child(diary, "Slot" + i);
            slot.AddComponent<Button>();
            // Each slot gets one Text child per name in texts, in the order given. If no names are
            // passed, a slot is just a Button.
            foreach (string text in texts)
                TextChild(slot, text);
            slots[i - 1] = slot;
        }
        return slots;
    }

    public static TranslationsSettings CreateTranslations()
    {
        TranslationsSettings translations = ScriptableObject.CreateInstance<TranslationsSettings>();
        // The CSV is loaded from the Resources path Localization/Translations, and the same asset
        // is later shared by the diary menu and GameManagerScript.
        translations.CSVFile = Resources.Load<TextAsset>("Localization/Translations");
        translations.languageNames = new List<string>(Languages);
        translations.fontSizes = new List<int>();
        translations.fonts = new List<Font>();
        foreach (string language in Languages)
        {
            // Every size starts at 0 and every font is a new Font named after its language. This
            // keeps fontSizes and fonts index-aligned with languageNames.
            translations.fontSizes.Add(0);
            translations.fonts.Add(new Font(language));
        }
        return translations;
    }

    /// <summary>A diary button: its Button, its Text label and the FrameSelection the diary lights.</summary>
    static void DiaryButton(GameObject parent, string name)
    {
        GameObject button = Child(parent, name);
        button.AddComponent<Button>();
        TextChild(button, "Text");
        // The selection frame starts switched off.
        Child(button, "FrameSelection", false);
    }

    /// <summary>The diary's Unlockables pages: one page per dream level listing its events (one picture each), an
    /// image pool as large as the longest list, the two concept art images and the page sound.</summary>
    static DiaryUnlockablesPageSet DiaryPages(GameObject diaryPanel)
    {
        GameObject pagesObject = Child(diaryPanel, "Unlockables");
        DiaryUnlockablesPageSet pages = pagesObject.AddComponent<DiaryUnlockablesPageSet>();
        // Page i belongs to levels[i], so this order sets the order of the pages, and the heart
        // page comes last.
        DreamUnlockables.DreamLevel[] levels =
        {
            DreamUnlockables.DreamLevel.STREET_LEVEL_UNLOCKS, DreamUnlockables.DreamLevel.SCHOOL_LEVEL_UNLOCKS,
            DreamUnlockables.DreamLevel.MALL_LEVEL_UNLOCKS, DreamUnlockables.DreamLevel.SHOTENGAI_LEVEL_UNLOCKS,
            DreamUnlockables.DreamLevel.WILDERNESS_LEVEL_UNLOCKS, DreamUnlockables.DreamLevel.DOCKS_LEVEL_UNLOCKS,
            DreamUnlockables.DreamLevel.SEWERS_LEVEL_UNLOCKS, DreamUnlockables.DreamLevel.BASEMENT_LEVEL_UNLOCKS,
            DreamUnlockables.DreamLevel.HEART_LEVEL_UNLOCKS,
        };
        pages.Unlockables = new DiaryUnlockables[levels.Length];
        // Keeps the longest image list seen so far, so the shared pool can be sized once after the
        // loop.
        int most = 0;
        for (int i = 0; i < levels.Length; i++)
        {
            DiaryUnlockables page = new DiaryUnlockables();
            page.Level = levels[i];
            // Every page gets every value of every event enum, whatever its level. The page's
            // image count comes from what GetEventsLength counts over these arrays.
            page.SchoolEvent = (DreamUnlockables.SchoolEvent[])System.Enum.GetValues(typeof(DreamUnlockables.SchoolEvent));
            page.MallEvent = (DreamUnlockables.MallEvent[])System.Enum.GetValues(typeof(DreamUnlockables.MallEvent));
            page.StreetEvent = (DreamUnlockables.StreetEvent[])System.Enum.GetValues(typeof(DreamUnlockables.StreetEvent));
            page.DocksEvent = (DreamUnlockables.DocksEvent[])System.Enum.GetValues(typeof(DreamUnlockables.DocksEvent));
            page.ShotengaiEvent = (DreamUnlockables.ShotengaiEvent[])System.Enum.GetValues(typeof(DreamUnlockables.ShotengaiEvent));
            page.WildernessEvent = (DreamUnlockables.WildernessEvent[])System.Enum.GetValues(typeof(DreamUnlockables.WildernessEvent));
            page.BasementEvent = (DreamUnlockables.BasementEvent[])System.Enum.GetValues(typeof(DreamUnlockables.BasementEvent));
            page.SewersEvent = (DreamUnlockables.SewersEvent[])System.Enum.GetValues(typeof(DreamUnlockables.SewersEvent));
            // An empty array rather than null, so code reading the pairs finds zero entries.
            page.ArtRewardPairs = new DiaryUnlockables.ArtRewardPair[0];
            // Only the HEART_LEVEL_UNLOCKS page, the last one, is marked as concept art only.
            page.IsOnlyConceptArt = levels[i] == DreamUnlockables.DreamLevel.HEART_LEVEL_UNLOCKS;
            // One 4×4 texture per event counted on the page.
            page.Images = new Texture2D[page.GetEventsLength()];
            for (int e = 0; e < page.Images.Length; e++)
                page.Images[e] = new Texture2D(4, 4);
            most = Mathf.Max(most, page.Images.Length);
            pages.Unlockables[i] = page;
        }
        // The pool is as large as the biggest page, so any page's pictures fit. For example, pages
        // with 3, 7 and 5 images give a pool of 7 RawImages named Picture0 to Picture6.
        pages.ImageObjectPool = new RawImage[most];
        for (int i = 0; i < most; i++)
            pages.ImageObjectPool[i] = Child(pagesObject, "Picture" + i).AddComponent<RawImage>();
        pages.LeftConceptArtImage = Child(pagesObject, "LeftConceptArt").AddComponent<Image>();
        pages.RightConceptArtImage = Child(pagesObject, "RightConceptArt").AddComponent<Image>();
        pages.PageAudio = pagesObject.AddComponent<AudioSource>();
        // 22050 samples at 44100 Hz in one channel make a half-second page sound.
        pages.PageAudio.clip = AudioClip.Create("PageTurn", 22050, 1, 44100, false);
        pages.SelectablePagesOrder = new List<int>();
        return pages;
    }

    static InventoryItemList ItemList(string name)
    {
        InventoryItemList list = ScriptableObject.CreateInstance<InventoryItemList>();
        list.name = name;
        // Both item lists start empty and not null.
        list.AvailableItemList = new List<Item>();
        list.ObtainedItemList = new List<Item>();
        return list;
    }

    /// <summary>A menu button prefab: root / item-named child (Button, EventTrigger) / Text and Image.</summary>
    public static GameObject MenuItemPrefab(GameObject parent = null)
    {
        // The root is created with a RectTransform. A parent is optional, so the prefab can also
        // be built as a scene root.
        GameObject root = new GameObject("MenuItem", typeof(RectTransform));
        if (parent != null)
            root.transform.SetParent(parent.transform, false);
        // The clickable child carries both a Button and an EventTrigger, and its Text and Image
        // children sit beneath it.
        GameObject button = new GameObject("Button", typeof(RectTransform));
        button.transform.SetParent(root.transform, false);
        button.AddComponent<Button>();
        button.AddComponent<UnityEngine.EventSystems.EventTrigger>();
        Child(button, "Text").AddComponent<Text>();
        Child(button, "Image").AddComponent<Image>();
        // The template itself stays switched off so it is never shown as a button.
        root.SetActive(false);
        return root;
    }

    /// <summary>What the selection menus (InventoryCollectablesMenu, InventorySpecificItemsMenu) read under their panel.</summary>
    static T SelectionMenu<T>(GameObject panel) where T : MonoBehaviour
    {
        // The empty-inventory text starts off. The grid sits at Collectibles/Grid with a layout
        // group to arrange the menu's buttons.
        Child(panel, "InventoryIsEmptyText", false);
        GameObject grid = Child(Child(panel, "Collectibles"), "Grid");
        grid.AddComponent<RectTransform>();
        grid.AddComponent<GridLayoutGroup>();
        // Left and Right are created directly under the panel, which is why Build can later find
        // them with transform.Find("Left") and transform.Find("Right").
        Child(panel, "Left");
        Child(panel, "Right");
        // The menu component is added only after all the children it reads exist.
        return panel.AddComponent<T>();
    }

    /// <summary>What the menu's code looks up in MainMenuBackGround: the Player with its animated model, and the diary objects.</summary>
    static void MainMenuBackGround()
    {
        GameObject player = Child(null, "Player");
        // Kinematic, so physics never moves the Player; the menu background stays where it is
        // built.
        player.AddComponent<Rigidbody>().isKinematic = true;
        // The model's Animator holds one state, SitDiary.
        Child(player, "Model").AddComponent<Animator>().AddState("SitDiary");
        Child(null, "DiaryObjects").AddComponent<Animator>();
    }

    /// <summary>The scene's objects. Built while the engine loads PersistentScene.</summary>
    public static void Build()
    {
        // Built first because the diary menu and GameManagerScript must both reference this one
        // instance.
        TranslationsSettings translations = CreateTranslations();

        // Canvas with the fade images, the main menu and the in-game menus (closed).
        GameObject canvas = Child(null, "Canvas");
        Image fade = Child(canvas, "FadeImage").AddComponent<Image>();
        // The screen starts under opaque black. The custom fade is transparent and disabled, and
        // the item fade is disabled.
        fade.color = Color.black;
        Image customFade = Child(canvas, "CustomFadeImage").AddComponent<Image>();
        customFade.color = new Color(0f, 0f, 0f, 0f);
        customFade.enabled = false;
        Image itemFade = Child(canvas, "ItemFadeImage").AddComponent<Image>();
        itemFade.enabled = false;

        GameObject mainMenu = Child(canvas, "MainMenuPannel");
        // The main menu's save slots carry a single Text each, unlike the diary slots, which carry
        // five.
        DiarySlots(mainMenu, "Text");
        Child(mainMenu, "MainButtons");
        GameObject resume = Child(mainMenu, "ResumeButton");
        resume.AddComponent<Button>();

        // All of these panels start closed (inactive) and are handed to CanvasManager and
        // GameManagerScript further down.
        GameObject settings = Child(canvas, "Settings", false);
        GameObject inventory = Child(canvas, "Inventory", false);
        GameObject collectibles = Child(canvas, "CurrentCollectiblesInventory", false);
        GameObject inGameMenu = Child(canvas, "InGameMenu", false);
        GameObject combine = Child(canvas, "CombineMiniGame", false);
        GameObject cartridges = Child(canvas, "CartridgeSelection", false);

        GameObject diaryPanel = Child(canvas, "InGameDiaryPanel", false);
        // Five Text children per slot, named Title, Effects, Collectibles, Dreams and Empty.
        GameObject[] diarySlots = DiarySlots(diaryPanel, "Title", "Effects", "Collectibles", "Dreams", "Empty");
        foreach (GameObject slot in diarySlots)
        {
            // Each slot has its own confirmation dialogue, hidden at first, with a label and Yes
            // and No buttons.
            GameObject dialog = Child(slot, "ConfirmationDialogue", false);
            TextChild(dialog, "Text");
            DiaryButton(dialog, "YesButton");
            DiaryButton(dialog, "NoButton");
        }
        InGameDiaryMenu diaryMenu = diaryPanel.AddComponent<InGameDiaryMenu>();
        diaryMenu.TranslationsSettingsAsset = translations;
        // This makes a separate list copied from the translations, so later changes to one list do
        // not show in the other.
        diaryMenu.fontSizes = new List<int>(translations.fontSizes);
        diaryMenu.SaveSlots = diarySlots;
        diaryMenu.SavesMenuObject = Child(diaryPanel, "SavesMenu", false);
        // The unlockables page set's own GameObject serves as the unlocks menu.
        diaryMenu.UnlocksMenuObject = DiaryPages(diaryPanel).gameObject;
        diaryMenu.DiaryBackgroundObject = Child(diaryPanel, "DiaryBackground", false);
        diaryMenu.ChoosePageText = TextChild(diaryPanel, "ChoosePageText");
        diaryMenu.InstructionsObject = Child(diaryPanel, "Instructions", false);
        diaryMenu.TabYume = Child(diaryPanel, "TabYume").AddComponent<RawImage>();
        DiaryButton(diaryMenu.TabYume.gameObject, "YumeButton");
        diaryMenu.TabNikki = Child(diaryPanel, "TabNikki").AddComponent<RawImage>();
        DiaryButton(diaryMenu.TabNikki.gameObject, "NikkiButton");
        diaryMenu.LowerTextNavigate = Child(diaryPanel, "LowerTextNavigate").AddComponent<Image>();
        diaryMenu.LowerTextNavigateText = Child(diaryPanel, "LowerTextNavigateText");
        diaryMenu.LowerTextLeft = Child(diaryPanel, "LowerTextLeft").AddComponent<Image>();
        diaryMenu.LowerTextRight = Child(diaryPanel, "LowerTextRight").AddComponent<Image>();
        // Built by hand with a RectTransform instead of through Child, and left active.
        diaryMenu.LowerTextChangePage = new GameObject("LowerTextChangePage", typeof(RectTransform));
        diaryMenu.LowerTextChangePage.transform.SetParent(diaryPanel.transform, false);
        diaryMenu.LowerTextCloseDiary = Child(diaryPanel, "LowerTextCloseDiary").AddComponent<Image>();
        diaryMenu.LowerTextSelect = Child(diaryPanel, "LowerTextSelect");
        diaryMenu.LowerTextSelectImage = Child(diaryPanel, "LowerTextSelectImage").AddComponent<Image>();
        diaryMenu.DiaryMusic = Child(diaryPanel, "DiaryMusic").AddComponent<AudioSource>();
        diaryMenu.OpenDiarySound = Child(diaryPanel, "OpenDiarySound").AddComponent<AudioSource>();
        diaryMenu.CloseDiarySound = Child(diaryPanel, "CloseDiarySound").AddComponent<AudioSource>();
        CircleMaskAnimation circle = Child(diaryPanel, "CircleMask", false).AddComponent<CircleMaskAnimation>();
        // The circle mask's three timings are all set to 1.
        circle.AnimationDuration = 1f;
        circle.TimeAfterShrink = 1f;
        circle.CircleMovingAroundSpeed = 1f;
        circle.InGameDiaryMenuReference = diaryMenu;
        circle.RawImageRef = circle.gameObject.AddComponent<RawImage>();
        circle.AnimatorRef = circle.gameObject.AddComponent<Animator>();
        // The mask's clips: the end of the shrink starts the circle's wait, the end of the way out closes the diary.
        circle.AnimatorRef.AddState("CircleShrink", 2f);
        circle.AnimatorRef.AddState("CircleExpand", 2f);
        // Expand is reached from shrink only through the ExitDiary condition.
        circle.AnimatorRef.AddTransition("CircleShrink", "CircleExpand", 0f, condition: "ExitDiary");
        circle.AnimatorRef.AddEvent("CircleShrink", 1f, "StartCountingTime");
        circle.AnimatorRef.AddEvent("CircleExpand", 1f, "FinishedOutAnimation");
        diaryMenu.CircleMask = circle;
        DiaryBackgroundBlurAnimation blur = Child(diaryPanel, "DiaryBackgroundBlur").AddComponent<DiaryBackgroundBlurAnimation>();
        blur.FadeAnimationDuration = 0.5f;
        blur.BlurAnimationDuration = 0.5f;
        // The blur uses a material built from the shader found under the name Blur, and it reaches
        // back to the same diary menu.
        blur.MaxShaderBlurDistance = 4f;
        blur.ImageMaterial = new Material(Shader.Find("Blur"));
        blur.RawImageReference = blur.gameObject.AddComponent<RawImage>();
        blur.DiaryReference = diaryMenu;
        diaryMenu.DiaryBackgroundBlur = blur;

        // The main menu's background, turned on by Title and after returning to MainMenuBackGround.
        GameObject menuBackground = Child(null, "MainMenuBGParent");
        // The background starts off under an active root parent.
        Child(menuBackground, "MainMenuBG", false);

        // Sliders of the main menu's and the pause menu's settings.
        GameObject sliders = Child(canvas, "Sliders");

        // The managers object.
        GameObject managers = Child(null, "Managers");
        // Two separate mixers named Master and JustForDead. GameManagerScript receives both below.
        AudioMixer mixer = new AudioMixer();
        mixer.name = "Master";
        AudioMixer deadMixer = new AudioMixer();
        deadMixer.name = "JustForDead";

        GameObject eventSystem = Child(managers, "EventSystem");
        eventSystem.AddComponent<EventSystem>();
        // Kept in a variable so that the same module can be handed to GameManagerScript.
        StandaloneInputModule inputModule = eventSystem.AddComponent<StandaloneInputModule>();

        GameObject audioObject = Child(managers, "AudioManager");
        AudioManager audio = audioObject.AddComponent<AudioManager>();
        // Four sounds, of which only Jellyfish loops.
        audio.sounds = new[]
        {
            Sound("Jellyfish", true),
            Sound("ButtonPressedInGame", false),
            Sound("ButtonCancelInGame", false),
            Sound("ButtonPressed", false),
        };

        managers.AddComponent<InputManager>();
        ResolutionManager resolution = managers.AddComponent<ResolutionManager>();
        // The resolution label sits on the canvas.
        resolution.MyText = TextChild(canvas, "ResolutionText");
        // The settings menu picks the resolution (GameManagerScript saves and restores its index).
        resolution.UseAutoResolution = false;
        BrightnessManager brightness = managers.AddComponent<BrightnessManager>();
        // Four sliders from 0 to 1. GameManagerScript reuses the Brightness and BrightnessInGame
        // ones, so both components hold the same Slider objects.
        brightness.SliderBrightness = SliderChild(sliders, "Brightness");
        brightness.SliderBrightnessInGame = SliderChild(sliders, "BrightnessInGame");
        brightness.SliderGamma = SliderChild(sliders, "Gamma");
        brightness.SliderGammaInGame = SliderChild(sliders, "GammaInGame");
        // One brightness entry, holding a new empty post-processing profile named MainProfile.
        BrightnessManager.PostProcessingSettingsForBrightness grading = new BrightnessManager.PostProcessingSettingsForBrightness();
        grading.postProcessingProfile = ScriptableObject.CreateInstance<PostProcessingProfile>();
        grading.postProcessingProfile.name = "MainProfile";
        brightness.PostProcessingsForBrightnessModification = new List<BrightnessManager.PostProcessingSettingsForBrightness> { grading };

        CanvasManager canvasManager = canvas.AddComponent<CanvasManager>();
        canvasManager.InventoryObj = inventory;
        canvasManager.CurrentCollectiblesInventoryObj = collectibles;
        canvasManager.InGameMenuObj = inGameMenu;
        canvasManager.MainMenuObj = mainMenu;
        canvasManager.SettingsObj = settings;
        canvasManager.InGameDiaryObj = diaryPanel;
        canvasManager.CombineMinigameObj = combine;
        // The same black image is also assigned to GameManagerScript.FadeImage, so both components
        // fade one image.
        canvasManager.FadeToMenu = fade;

        GameObject deathAudio = Child(managers, "PlayDeathAudio");
        deathAudio.AddComponent<AudioSource>();
        PlayDeathAudio playDeath = deathAudio.AddComponent<PlayDeathAudio>();
        playDeath.MyAudioEvent = ScriptableObject.CreateInstance<SimpleAudioEvent>();
        // 88200 samples at 44100 Hz in two channels make a two-second death clip.
        playDeath.MyAudioEvent.clips = new[] { AudioClip.Create("Death", 44100 * 2, 2, 44100, false) };
        // Minimum and maximum are equal, so volume and pitch each hold the single value 1.
        playDeath.MyAudioEvent.volume = new RangedFloat { minValue = 1f, maxValue = 1f };
        playDeath.MyAudioEvent.pitch = new RangedFloat { minValue = 1f, maxValue = 1f };
        playDeath.Speed = 80f;
        playDeath.NoSoundVolume = -80f;

        // GameManagerScript is added last, once everything it reads in Awake is in place (the
        // engine sets every inspector reference before any Awake runs).
        GameObject gameManagerObject = Child(managers, "GameManager", false);
        GameManagerScript gm = gameManagerObject.AddComponent<GameManagerScript>();
        gm.standaloneInputModule = inputModule;
        gm.Mixer = mixer;
        gm.MixerJustForDead = deadMixer;
        // All four channels are set to 1.
        gm.ColorSpeed = new Color(1f, 1f, 1f, 1f);
        gm.CurrentGameSettings = ScriptableObject.CreateInstance<GameSettings>();
        gm.EffectsObtained = ItemList("Effects");
        gm.CollectiblesObtained = ItemList("Collectibles");
        gm.JellyfishObtained = ItemList("Jellyfish");
        gm.ArtRewardsObtained = ItemList("ArtRewards");
        gm.DreamUnlockablesObtained = new List<DreamUnlockables>();
        // Walks every DreamLevel value in enum order. It adds one empty DreamUnlockables for each
        // level except INVALID_LEVEL and the two heart levels.
        foreach (DreamUnlockables.DreamLevel level in System.Enum.GetValues(typeof(DreamUnlockables.DreamLevel)))
        {
            // The heart levels keep no events.
            if (level != DreamUnlockables.DreamLevel.INVALID_LEVEL && level != DreamUnlockables.DreamLevel.HEART_LEVEL_UNLOCKS
                && level != DreamUnlockables.DreamLevel.HEART_LOCKED_UNLOCKS)
                gm.DreamUnlockablesObtained.Add(new DreamUnlockables(level));
        }
        // The remaining collections start empty rather than null.
        gm.UnlockedLevels = new List<DreamUnlockables.DreamLevel>();
        gm.SaveIndependentUnlockedLevels = new List<DreamUnlockables.DreamLevel>();
        gm.CompletedLevels = new List<DreamUnlockables.DreamLevel>();
        gm.DefaultUnlockedItems = new List<Item>();
        gm.DefaultUnlockedLevels = new List<DreamUnlockables.DreamLevel>();
        gm.DefaultDiaryUnlockables = new List<DreamUnlockableEntry>();
        gm.LastScenes = new LinkedList<string>();
        // The six volume sliders are new and run from 0 to 1. The two brightness entries reuse
        // BrightnessManager's sliders.
        gm.SliderMasterVolume = SliderChild(sliders, "MasterVolume");
        gm.SliderMusicVolume = SliderChild(sliders, "MusicVolume");
        gm.SliderSFXVolume = SliderChild(sliders, "SFXVolume");
        gm.SliderBrightness = brightness.SliderBrightness;
        gm.SliderMasterVolumeInGame = SliderChild(sliders, "MasterVolumeInGame");
        gm.SliderMusicVolumeInGame = SliderChild(sliders, "MusicVolumeInGame");
        gm.SliderSFXVolumeInGame = SliderChild(sliders, "SFXVolumeInGame");
        gm.SliderBrightnessInGame = brightness.SliderBrightnessInGame;
        gm.FadeImage = fade;
        gm.LoadingImage = Child(canvas, "LoadingImage", false);
        gm.LoadingImage.AddComponent<Image>();
        // An AudioListener on the managers object itself.
        gm.DummyAudioListener = managers.AddComponent<AudioListener>();
        gm.CustomFadeImage = customFade;
        gm.ItemFadeImage = itemFade;
        gm.MainMenuPannel = mainMenu;
        gm.ResumeButton = resume;
        gm.InGameDiaryPanel = diaryPanel;
        gm.CurrentCollectiblesInventoryPanel = collectibles;
        gm.CartridgeSelectionPanel = cartridges;
        gm.CombineMiniGame = combine;
        gm.TranslationsSettingsAsset = translations;
        gm.ItemGetTextName = TextChild(canvas, "ItemGetTextName");
        gm.ItemGetTextDescription = TextChild(canvas, "ItemGetTextDescription");
        gm.canvasManager = canvasManager;
        // The mask's screen vignette, shown by GameManagerScript.StartUboaVignette.
        GameObject uboaVignette = Child(canvas, "UboaVignette", false);
        uboaVignette.AddComponent<Animator>();
        gm.UboaVignette = uboaVignette.AddComponent<UboaVignetteController>();
        // The pinch mask, shown by GameManagerScript.StartPinchCircleMask; each clip's end event finishes its way.
        GameObject pinchMask = Child(canvas, "PinchCircleMask", false);
        Animator pinchAnimator = pinchMask.AddComponent<Animator>();
        // Two clips, one for the way in and one for the way out, each with an end event naming the
        // method that finishes it.
        pinchAnimator.AddState("PinchCircleMask", 2f);
        pinchAnimator.AddState("PinchCircleMaskOut", 2f);
        pinchAnimator.AddEvent("PinchCircleMask", 1f, "FinishPinchInAnimation");
        pinchAnimator.AddEvent("PinchCircleMaskOut", 1f, "FinishPinchOutAnimation");
        gm.PinchCircleMask = pinchMask.AddComponent<PinchCircleMaskTimer>();

        // The item selection panels (closed; their menus build their buttons when first opened).
        GameObject menuItem = MenuItemPrefab(canvas);
        InventoryCollectablesMenu collectiblesMenu = SelectionMenu<InventoryCollectablesMenu>(collectibles);
        // Both menus read the same GameSettings and the same CollectiblesObtained list, and they
        // fade the same item image.
        collectiblesMenu.gameSettings = gm.CurrentGameSettings;
        collectiblesMenu.Collectibles = gm.CollectiblesObtained;
        collectiblesMenu.MenuItemPrefab = menuItem;
        collectiblesMenu.FadeToMenu = itemFade;
        // The lookup works because SelectionMenu has just created Left and Right as direct
        // children of the panel.
        collectiblesMenu.ScrollLeftButton = collectibles.transform.Find("Left").gameObject;
        collectiblesMenu.ScrollRightButton = collectibles.transform.Find("Right").gameObject;
        InventorySpecificItemsMenu cartridgeMenu = SelectionMenu<InventorySpecificItemsMenu>(cartridges);
        cartridgeMenu.gameSettings = gm.CurrentGameSettings;
        cartridgeMenu.Collectibles = gm.CollectiblesObtained;
        cartridgeMenu.MenuItemPrefab = menuItem;
        cartridgeMenu.FadeToMenu = itemFade;
        cartridgeMenu.ScrollLeftButton = cartridges.transform.Find("Left").gameObject;
        cartridgeMenu.ScrollRightButton = cartridges.transform.Find("Right").gameObject;
        // Switching the manager on last means its start-up code sees every reference already
        // assigned.
        gameManagerObject.SetActive(true);
    }

    static Sound Sound(string name, bool loop)
    {
        Sound sound = new Sound();
        sound.name = name;
        // 44100 × 4 samples at 44100 Hz in two channels make a four-second clip, played at volume
        // 1 and pitch 1.
        sound.clip = AudioClip.Create(name, 44100 * 4, 2, 44100, false);
        sound.volume = 1f;
        sound.pitch = 1f;
        sound.loop = loop;
        return sound;
    }
}
