using System.Reflection;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.PostProcessing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class MenuTests : EngineTest
{
    /// <summary>
    /// Assigns an instance field by name, public or not. A misspelt name makes GetField return
    /// null, so the call fails with a NullReferenceException instead of doing nothing.
    /// </summary>
    static void SetField(object target, string name, object value)
    {
        target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
    }

    /// <summary>Launches PersistentScene and waits until the main menu background has faded in.</summary>
    static GameManagerScript Boot()
    {
        GameManagerScript gm = PersistentScene.Launch();
        Seconds(1.2f);
        return gm;
    }

    [Fact]
    public void TitleFadesInAndAnyKeyStartsTheMenu()
    {
        Title title = null;
        Text copyright = null;
        GameObject root = null;
        EngineHost.RegisterScene(PersistentScene.Name, () =>
        {
            // The copyright screen keeps the managers under a disabled root until a key is pressed.
            root = new GameObject("PersistentScene");
            root.SetActive(false);
            PersistentScene.Build();
            GameObject.Find("Canvas").transform.SetParent(root.transform, false);
            GameObject.Find("Managers").transform.SetParent(root.transform, false);
            // Unticked in this scene's AudioManager, else the title music is the skipped first sound.
            root.GetComponentInChildren<AudioManager>(true).skipNextSound = false;
            GameObject titleScene = new GameObject("TitleScene");
            copyright = PersistentScene.Child(titleScene, "Copyright").AddComponent<Text>();
            // The text starts fully white, so the assertions only track its alpha as it fades in.
            copyright.color = Color.white;
            title = titleScene.AddComponent<Title>();
            title.CurrentGameSettings = ScriptableObject.CreateInstance<GameSettings>();
            title.PersistentScene = root;
            title.TitleScene = titleScene;
            SetField(title, "m_CopyrightText1", copyright);
            SetField(title, "m_Delay", 1);
        });
        EngineHost.LoadFirstScene(PersistentScene.Name);

        EngineHost.SetKey(KeyCode.Space, true);
        Seconds(1.5f);
        Assert.False(root.activeSelf);
        Assert.True(copyright.color.a > 0f && copyright.color.a < 1f);
        // Once released, the text finishes fading in within a second.
        EngineHost.SetKey(KeyCode.Space, false);
        Seconds(1f);
        Assert.True(copyright.color.a > 0.95f);

        // A new press enables the managers' root and hides the title scene. It also shows the
        // first main menu background and starts the Jellyfish music. Within ten frames the
        // MainMenuBackGround scene is active.
        EngineHost.SetKey(KeyCode.Space, true);
        Frames(1);
        Assert.True(root.activeSelf);
        Assert.False(title.TitleScene.activeSelf);
        Assert.True(GameObject.Find("MainMenuBGParent").transform.GetChild(0).gameObject.activeSelf);
        Assert.True(GameManagerScript.Instant.EnableMainMenuBG);
        Assert.Contains(AudioManager.AudioManagerInstant.sounds, s => s.name == "Jellyfish" && s.source.isPlaying);
        Frames(10);
        Assert.Equal("MainMenuBackGround", SceneManager.GetActiveScene().name);
    }

    /// <summary>Boots to the main menu, starts playing in a level (with its camera), and gives the in-game menu its InGameMenu.</summary>
    static CanvasManager Play(string level)
    {
        EngineHost.RegisterScene(level, () =>
        {
            GameObject camera = new GameObject("Main Camera");
            camera.tag = "MainCamera";
            camera.AddComponent<Camera>();
            camera.AddComponent<PostProcessingBehaviour>().profile = ScriptableObject.CreateInstance<PostProcessingProfile>();
            CameraBehaviour view = camera.AddComponent<CameraBehaviour>();
            // The item profile is a separate instance from the camera's level profile. The tests
            // can then tell by reference which one is applied while paused.
            view.ItemPsotProcessing = ScriptableObject.CreateInstance<PostProcessingProfile>();
            view.MyTarget = camera.transform;
            // The camera targets itself and is static, so it does not follow anything in these
            // levels.
            view.StaticCamera = true;
        });
        GameManagerScript gm = Boot();
        GameObject menu = CanvasManager.Instance.InGameMenuObj;
        InGameMenu inGameMenu = menu.AddComponent<InGameMenu>();
        inGameMenu.StarSelected = PersistentScene.Child(menu, "Resume");
        inGameMenu.MainButtons = PersistentScene.Child(menu, "MainButtons", false);
        inGameMenu.SettingsButtons = PersistentScene.Child(menu, "SettingsButtons");
        inGameMenu.AudioButtons = PersistentScene.Child(menu, "AudioButtons");
        inGameMenu.LanguageButtons = PersistentScene.Child(menu, "LanguageButtons");
        inGameMenu.ControlsButtons = PersistentScene.Child(menu, "ControlsButtons");
        // Leaving the menu for a game hides the main menu panel (as LoadProgressData does).
        gm.MainMenuPannel.SetActive(false);
        gm.LoadNewScene(level, 0f, 1f);
        Frames(30);
        InventoryTests.ItemPopup(gm);
        return CanvasManager.Instance;
    }

    /// <summary>
    /// The release frame matters: without it the next Press would not be a new press.
    /// </summary>
    static void Press(string button)
    {
        EngineHost.SetButton(button, true);
        Frames(1);
        EngineHost.SetButton(button, false);
        Frames(1);
    }

    [Fact]
    public void OptionsButtonPausesAndTheMenuButtonsDoWhatTheySay()
    {
        CanvasManager canvas = Play("Nexus");
        PostProcessingBehaviour post = Camera.main.GetComponent<PostProcessingBehaviour>();
        PostProcessingProfile levelProfile = post.profile;

        // The options button opens the pause menu with its main buttons and Resume selected. It
        // swaps in the item post-processing profile and sets timeScale to 0.
        Press("MenuOptions");
        Assert.True(canvas.InGameMenuObj.activeSelf);
        Assert.Same(Camera.main.GetComponent<CameraBehaviour>().ItemPsotProcessing, post.profile);
        Assert.True(canvas.InGameMenuObj.GetComponent<InGameMenu>().MainButtons.activeSelf);
        Assert.False(canvas.InGameMenuObj.GetComponent<InGameMenu>().SettingsButtons.activeSelf);
        Assert.Equal("Resume", EventSystem.current.currentSelectedGameObject.name);
        Assert.Equal(0f, Time.timeScale);

        // Opening the inventory replaces the menu. Cancel closes it and restores both the time
        // scale and the level's profile.
        canvas.Inventory();
        Assert.True(canvas.InventoryObj.activeSelf);
        Assert.False(canvas.InGameMenuObj.activeSelf);
        Press(GameManagerScript.Instant.standaloneInputModule.cancelButton);
        Assert.False(canvas.InventoryObj.activeSelf);
        Assert.Equal(1f, Time.timeScale);
        Assert.Same(levelProfile, post.profile);

        // Tab opens the inventory straight from play and pauses. Resume closes it and unpauses.
        EngineHost.SetKey(KeyCode.Tab, true);
        Frames(1);
        EngineHost.SetKey(KeyCode.Tab, false);
        Assert.True(canvas.InventoryObj.activeSelf);
        Assert.Equal(0f, Time.timeScale);
        canvas.Resume();
        Assert.False(canvas.InventoryObj.activeSelf);
        Assert.Equal(1f, Time.timeScale);

        Press("MenuOptions");
        canvas.Settings();
        Assert.False(canvas.InGameMenuObj.activeSelf);
        // The options button over the settings screen does not pause again, so going back to the
        // menu and closing it lets time run again.
        canvas.SettingsObj.SetActive(true);
        Press("MenuOptions");
        Assert.False(canvas.InGameMenuObj.activeSelf);
        canvas.SettingsObj.SetActive(false);
        canvas.InGameMenuObj.SetActive(true);
        Press(GameManagerScript.Instant.standaloneInputModule.cancelButton);
        Assert.False(canvas.InGameMenuObj.activeSelf);
        Assert.Equal(1f, Time.timeScale);

        // Quitting from the menu sets PlayerQuit. Returning to MainMenuBackGround shows the main
        // menu with the resume button selected.
        Press("MenuOptions");
        Assert.True(canvas.InGameMenuObj.activeSelf);
        canvas.InGameQuit();
        Assert.True(CanvasShow.PlayerQuit);
        GameManagerScript.Instant.LoadNewScene("MainMenuBackGround");
        Frames(30);
        Assert.True(canvas.MainMenuObj.activeSelf);
        Assert.Same(GameManagerScript.Instant.ResumeButton, EventSystem.current.currentSelectedGameObject);
    }

    [Fact]
    public void MainMenuButtonsOpenTheDiaryInTheirModesAndQuitEndsTheRun()
    {
        GameManagerScript gm = Boot();
        InGameDiaryMenu diary = gm.InGameDiaryPanel.GetComponent<InGameDiaryMenu>();

        // The unlockables diary opens with circle animations and nothing to re-enable on close.
        gm.OpenUnlockablesDiary();
        Assert.Equal(InGameDiaryMenu.DiaryType.ONLY_UNLOCKS, diary.ThisDiaryType);
        Assert.True(diary.ShowCircleAnimations);
        Assert.Null(diary.ObjectToReenableWhenClosing);
        // The player sits down, the circle closes and its clip's end event leads to the pages.
        Seconds(6f);
        Assert.False(diary.UnlocksMenuObject.activeSelf);
        Seconds(2f);
        Assert.True(diary.UnlocksMenuObject.activeSelf);
        Assert.True(InputManager.DeactiveInputs);
        // After cancel and 11 s the diary panel is gone, the main menu panel is back and input is
        // unlocked.
        Press(gm.standaloneInputModule.cancelButton);
        Seconds(11f);
        Assert.False(gm.InGameDiaryPanel.activeSelf);
        Assert.True(gm.MainMenuPannel.activeSelf);
        Assert.False(InputManager.DeactiveInputs);

        // The new-game and load-game buttons set their own diary types. The new-game diary is set
        // to re-enable the main menu panel on close.
        gm.OpenNewGameDiary();
        Assert.True(gm.InGameDiaryPanel.activeSelf);
        Assert.Equal(InGameDiaryMenu.DiaryType.ONLY_NEW, diary.ThisDiaryType);
        Assert.Same(gm.MainMenuPannel, diary.ObjectToReenableWhenClosing);
        gm.InGameDiaryPanel.SetActive(false);
        gm.OpenLoadGameDiary();
        Assert.Equal(InGameDiaryMenu.DiaryType.ONLY_LOAD, diary.ThisDiaryType);

        gm.QuitApp();
        // After QuitApp the test expects Run(10) to report 0, so no further frames run.
        Assert.Equal(0, EngineHost.Run(10));
    }

    [Fact]
    public void DefaultMenuButtonFollowsTheSaveSlots()
    {
        GameManagerScript gm = Boot();
        GameObject buttons = PersistentScene.Child(gm.MainMenuPannel, "Buttons", false);
        MainMenuSelectDefaultOptionSaveStatus select = buttons.AddComponent<MainMenuSelectDefaultOptionSaveStatus>();
        select.MainButtonsPanel = buttons;
        select.DefaultOptionToSelectSave = PersistentScene.Child(buttons, "Continue");
        select.DefaultOptionToSelectNoSave = PersistentScene.Child(buttons, "NewGame");
        // NewGame is listed before Continue among the selectable buttons.
        select.SelectableObjects = new[] { select.DefaultOptionToSelectNoSave, select.DefaultOptionToSelectSave };

        // Activating the panel makes the component choose a default. With no save slot recorded it
        // selects NewGame.
        buttons.SetActive(true);
        Frames(2);
        Assert.Equal("NewGame", EventSystem.current.currentSelectedGameObject.name);

        // Marking save slot 4 as existing and re-activating the panel, so Unity calls its OnEnable
        // again, makes it select Continue.
        ObscuredPrefs.SetInt("SaveSlot4Exists", 1);
        buttons.SetActive(false);
        buttons.SetActive(true);
        Frames(2);
        Assert.Equal("Continue", EventSystem.current.currentSelectedGameObject.name);

        // With Continue hidden, the panel falls back to NewGame even though a save exists.
        select.DefaultOptionToSelectSave.SetActive(false);
        buttons.SetActive(false);
        buttons.SetActive(true);
        Frames(2);
        Assert.Equal("NewGame", EventSystem.current.currentSelectedGameObject.name);
    }

    [Fact]
    public void LegacyMainMenuLoadsItsNextSceneOnAnyKeyAndExits()
    {
        EngineHost.RegisterScene("Menu", () =>
        {
            // The InputManager is the only manager this older scene gets.
            new GameObject("Managers").AddComponent<InputManager>();
            GameObject camera = new GameObject("Camera");
            camera.tag = "MainCamera";
            camera.AddComponent<Camera>();
            Fade fade = camera.AddComponent<Fade>();
            fade.Mat = new Material(Shader.Find("Fade"));
            fade.finalimage = new Material(Shader.Find("Fade"));
            GameObject canvas = new GameObject("Canvas");
            MainMenu menu = canvas.AddComponent<MainMenu>();
            menu.NextSceneName = "Street_Intro";
            menu.Es = new GameObject("EventSystem").AddComponent<EventSystem>();
            menu.CanvasMenu = PersistentScene.Child(canvas, "CanvasMenu");
            menu.CanvasButtons = PersistentScene.Child(canvas, "CanvasButtons", false);
            menu.MainAudioSource = canvas.AddComponent<AudioSource>();
            // 44100 samples at 44100 Hz makes the end clip one second long, in two channels.
            menu.EndClip = AudioClip.Create("End", 44100, 2, 44100, false);
            menu.Menu1 = canvas.AddComponent<AudioSource>();
            menu.Menu2 = canvas.AddComponent<AudioSource>();
        });
        EngineHost.LoadFirstScene("Menu");
        MainMenu mainMenu = Object.FindObjectOfType<MainMenu>();
        Fade screenFade = Object.FindObjectOfType<Fade>();
        Assert.Equal(0f, screenFade.FadeValue);

        // After Start, a held Return leaves the scene unchanged for five frames. Within 0.3 s the
        // screen fade is rising, and five frames later Street_Intro is the active scene.
        mainMenu.StartBtm();
        EngineHost.SetKey(KeyCode.Return, true);
        Frames(5);
        Assert.Equal("Menu", SceneManager.GetActiveScene().name);
        Seconds(0.3f);
        Assert.True(screenFade.FadeValue > 0f);
        Frames(5);
        Assert.Equal("Street_Intro", SceneManager.GetActiveScene().name);

        // Exit only records a quit request and keeps running.
        mainMenu.ExitBtm();
        Assert.True(EngineHost.QuitRequested);
    }

    [Fact]
    public void PauseIsRefusedInMinigamesWhileFadingAndWhileAPopupIsOpen()
    {
        // In the Nasu minigame the options button never opens the pause menu.
        CanvasManager canvas = Play("minigame_NasuScene");
        Press("MenuOptions");
        Assert.False(canvas.InGameMenuObj.activeSelf);

        GameManagerScript.Instant.LoadNewScene("Nexus");
        Frames(30);
        // While a fade in is running, pausing is refused.
        GameManagerScript.Instant.FadeIn(1f);
        Press("MenuOptions");
        Assert.False(canvas.InGameMenuObj.activeSelf);
        GameManagerScript.Instant.FadeOut(10f);
        Seconds(0.2f);

        // While an active object has DisableMenusWhileEnabled, pausing is refused. One frame after
        // it is deactivated, the options button opens the menu and sets timeScale to 0.
        GameObject popup = new GameObject("Popup");
        popup.AddComponent<DisableMenusWhileEnabled>();
        Press("MenuOptions");
        Assert.False(canvas.InGameMenuObj.activeSelf);
        popup.SetActive(false);
        Frames(1);
        Press("MenuOptions");
        Assert.True(canvas.InGameMenuObj.activeSelf);
        Assert.Equal(0f, Time.timeScale);
    }
}
