/*
 * Exercises the settings path of GameManagerScript, ResolutionManager and BrightnessManager. Each
 * test launches the persistent scene, changes settings through their public setters, and reads the
 * results back from the audio mixer, Screen, QualitySettings, the colour-grading profile and
 * ObscuredPrefs. Persistence is checked by calling NewRun and launching again, so the values must
 * come back from what was saved rather than from the objects of the first run. Other tests build
 * UI components on bare GameObjects to check that graphics texts, the brightness test screen and
 * translated texts, images and fonts follow the current settings. The last test checks that an
 * unknown language, key, quality level or vsync value takes the code's fallback.
 */
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Rendering;
using UnityEngine.UI;
using Xunit;

/// <summary>Volumes, screen, brightness and gamma settings, and the language the texts follow.</summary>
public class SettingsTests : EngineTest
{
    /// <summary>
    /// Launches the persistent scene and lets ten frames pass, so startup code has applied saved or
    /// default settings before a test reads them.
    /// </summary>
    static GameManagerScript Launch()
    {
        GameManagerScript gm = PersistentScene.Launch();
        Frames(10);
        return gm;
    }

    /// <summary>
    /// Reads an exposed audio mixer parameter in decibels, the unit the volume setters write it in.
    /// </summary>
    static float MixerDb(GameManagerScript gm, string parameter)
    {
        float db;
        gm.Mixer.GetFloat(parameter, out db);
        return db;
    }

    /// <summary>
    /// Only the first profile in BrightnessManager's list is read; the assertions take it as the
    /// one that brightness and gamma write into.
    /// </summary>
    static UnityEngine.PostProcessing.ColorGradingModel.Settings Grading()
    {
        return BrightnessManager.Instance.PostProcessingsForBrightnessModification[0].postProcessingProfile.colorGrading.settings;
    }

    [Fact]
    public void SettingsChangeTheGameAndComeBackOnTheNextRun()
    {
        GameManagerScript gm = Launch();
        gm.AdjustMasterVolume(0.5f);
        gm.AdjustMusicVolume(0.25f);
        gm.AdjustSFXVolume(0f);
        gm.SetResolutionByIndex(1);
        gm.SetFullscreen(false);
        gm.SetGraphicsQualityLevel(2);
        ResolutionManager.Instance.SetVSync(2);
        // The profile's default exposure is read before SetBrightness, so the expected exposure
        // can be stated relative to it.
        float exposure = BrightnessManager.Instance.PostProcessingsForBrightnessModification[0].defaultBrightness;
        BrightnessManager.Instance.SetBrightness(1.5f);
        BrightnessManager.Instance.SetGamma(0.25f);
        Frames(2);

        // A linear volume of 0 is expected to map to the -144 dB floor, while 0.25 goes through
        // LinearToDecibel.
        Assert.Equal(GameManagerScript.LinearToDecibel(0.25f), MixerDb(gm, "MusicVol"));
        Assert.Equal(-144f, MixerDb(gm, "SFXVol"));
        Assert.Equal(0.25f, gm.SliderMusicVolumeInGame.value);
        Assert.Equal(1280, Screen.width);
        Assert.False(Screen.fullScreen);
        Assert.Equal(2, QualitySettings.GetQualityLevel());
        Assert.Equal(2, QualitySettings.vSyncCount);
        // Worked numbers: SetBrightness(1.5) is expected to raise post exposure by exactly 1 over
        // the default and to be stored as 2 in both the settings and ObscuredPrefs, and
        // SetGamma(0.25) to show as 1.25 on the linear gamma wheel; four decimal places absorb
        // float rounding.
        Assert.Equal(exposure + 1f, Grading().basic.postExposure, 4);
        Assert.Equal(1.25f, Grading().colorWheels.linear.gamma.r, 4);
        Assert.Equal(2f, gm.CurrentGameSettings.Brightness);
        Assert.Equal(2f, ObscuredPrefs.GetFloat("BrightnessV"));
        Assert.Equal(0.25f, ObscuredPrefs.GetFloat("GammaV"));

        // Alt+Enter toggles fullscreen back on, and saves it.
        EngineHost.SetKey(KeyCode.LeftAlt, true);
        EngineHost.SetKey(KeyCode.Return, true);
        Frames(1);
        Assert.True(Screen.fullScreen);
        EngineHost.SetKey(KeyCode.LeftAlt, false);
        EngineHost.SetKey(KeyCode.Return, false);
        // Back to windowed, so the value saved for the next run is the one asserted after the
        // relaunch.
        gm.SetFullscreen(false);

        // NewRun stands for a restart: the second Launch must rebuild every value from what was
        // saved.
        NewRun();
        gm = Launch();
        Assert.Equal(GameManagerScript.LinearToDecibel(0.5f), MixerDb(gm, "MasterVol"));
        Assert.Equal(0.25f, gm.CurrentGameSettings.MusicVolume);
        Assert.Equal(1280, Screen.width);
        Assert.False(Screen.fullScreen);
        Assert.Equal(2, QualitySettings.vSyncCount);
        Assert.Equal(2f, BrightnessManager.Instance.CurrentBrightnessValue);
        Assert.Equal(exposure + 1f, Grading().basic.postExposure, 4);
        Assert.Equal(1.25f, Grading().colorWheels.linear.gamma.r, 4);
    }

    [Fact]
    public void WithNothingSavedTheOptimalResolutionIsUsed()
    {
        // A small windowed screen is set first, so the 1920-wide fullscreen result can only come
        // from the resolution the game picks when none is saved.
        Screen.SetResolution(800, 600, false);
        Launch();
        Assert.Equal(1920, Screen.width);
        Assert.True(Screen.fullScreen);
        Assert.Equal(7, ResolutionManager.Instance.CurrentResolutionIndex);
    }

    [Fact]
    public void TheGraphicsPanelAndTheBrightnessTestScreenShowTheirSettings()
    {
        GameManagerScript gm = Launch();
        gm.SetGraphicsQualityLevel(3);
        // Vsync is set straight on QualitySettings, not through ResolutionManager, so the panel
        // must read the live value.
        QualitySettings.vSyncCount = 1;
        gm.ChangeLanguage("ドイツ語");
        // The panel is built inactive because Unity calls Awake and OnEnable only on active
        // objects, so the controller first runs after its three text fields and translation asset
        // are assigned.
        GameObject panel = new GameObject("GraphicsSettings");
        panel.SetActive(false);
        GraphicsSettingsController graphics = panel.AddComponent<GraphicsSettingsController>();
        graphics.currentLevelText = panel.AddComponent<Text>();
        graphics.currentResText = new GameObject("Res").AddComponent<Text>();
        graphics.currentVSyncText = new GameObject("VSync").AddComponent<Text>();
        graphics.TranslationSettingsAsset = gm.TranslationsSettingsAsset;
        panel.SetActive(true);
        Frames(2);
        // After the language change, quality level 3 is expected to show as "Best" in the font at
        // index 7 of the translation asset, and the resolution and vsync texts to follow the
        // screen and QualitySettings.
        Assert.Equal("Best", graphics.currentLevelText.text);
        Assert.Same(gm.TranslationsSettingsAsset.fonts[7], graphics.currentLevelText.font);
        Assert.Equal("1920x1080", graphics.currentResText.text);
        Assert.Equal("1", graphics.currentVSyncText.text);

        GameObject firstChild = GameObject.Find("MainMenuBGParent").transform.GetChild(0).gameObject;
        firstChild.SetActive(true);
        RenderSettings.ambientIntensity = 0.8f;
        GameObject tester = new GameObject("BrightnessTest");
        // Activating the tester is expected to darken the scene: ambient intensity 0, flat ambient
        // mode and the first background child hidden. Deactivating must restore the 0.8 intensity
        // and the child, so the tester keeps what it replaced.
        tester.SetActive(false);
        tester.AddComponent<BrightnessTester>();
        tester.SetActive(true);
        Assert.Equal(0f, RenderSettings.ambientIntensity);
        Assert.Equal(AmbientMode.Flat, RenderSettings.ambientMode);
        Assert.False(firstChild.activeSelf);
        tester.SetActive(false);
        Assert.Equal(0.8f, RenderSettings.ambientIntensity);
        Assert.True(firstChild.activeSelf);
    }

    [Fact]
    public void TextsImagesAndFontsFollowTheChosenLanguage()
    {
        GameManagerScript gm = Launch();
        TranslationsSettings translations = gm.TranslationsSettingsAsset;
        Assert.Equal(PersistentScene.Languages, translations.languageNames);

        GameObject label = new GameObject("NewGameLabel");
        label.AddComponent<Text>();
        SetTextTranslationsFromTextAsset fromCsv = label.AddComponent<SetTextTranslationsFromTextAsset>();
        fromCsv.TranslationsSettingsAsset = translations;
        GameObject inline = new GameObject("InlineLabel");
        Text inlineText = inline.AddComponent<Text>();
        // The inline text and the logo stay inactive until their Translations arrays are set, so
        // their startup code sees the entries.
        inline.SetActive(false);
        SetTextLanguage setText = inline.AddComponent<SetTextLanguage>();
        Font japaneseFont = new Font("Japanese");
        setText.Translations = new[]
        {
            new Language { LanguageName = "English", RelatedText = "Diary", RelatedSize = 20 },
            new Language { LanguageName = "日本語", RelatedText = "日記", RelatedFont = japaneseFont, RelatedSize = 24 },
        };
        inline.SetActive(true);
        GameObject logo = new GameObject("Logo");
        Image logoImage = logo.AddComponent<Image>();
        logo.SetActive(false);
        Sprite english = Sprite.Create(new Texture2D(2, 2), new Rect(0, 0, 2, 2), Vector2.zero);
        Sprite japanese = Sprite.Create(new Texture2D(2, 2), new Rect(0, 0, 2, 2), Vector2.zero);
        logo.AddComponent<SetImageLanguage>().Translations = new[]
        {
            new LanguageImage { LanguageName = "English", RelatedSprite = english },
            new LanguageImage { LanguageName = "日本語", RelatedSprite = japanese },
        };
        logo.SetActive(true);
        GameObject menuLabel = new GameObject("MenuLabel");
        Text menuText = menuLabel.AddComponent<Text>();
        menuLabel.AddComponent<MainMenuJapaneseTranslation>();
        Frames(2);
        Assert.Equal("New Game", label.GetComponent<Text>().text);
        Assert.Equal("Diary", inlineText.text);
        Assert.Same(english, logoImage.sprite);

        // Changing language must save it under the "Language" pref and update every component
        // already alive, each from its own source: the asset's font list, the inline entries with
        // their font and size, and the sprite list.
        gm.ChangeLanguage("日本語");
        // Once an object named "Diary" is selected, MainMenuJapaneseTranslation is expected to
        // write "日記" into its own Text.
        EventSystem.current.SetSelectedGameObject(new GameObject("Diary"));
        Frames(2);

        Assert.Equal("日本語", ObscuredPrefs.GetString("Language"));
        Assert.Same(translations.fonts[1], label.GetComponent<Text>().font);
        Assert.Equal("日記", inlineText.text);
        Assert.Same(japaneseFont, inlineText.font);
        Assert.Equal(24, inlineText.fontSize);
        Assert.Same(japanese, logoImage.sprite);
        Assert.Equal("日記", menuText.text);
    }

    [Fact]
    public void AnUnknownLanguageOrKeyOrSettingTakesTheCodesFallback()
    {
        List<string> errors = new List<string>();
        // Every error logged from here on is collected, so the test can check both which errors
        // appear and which don't.
        Application.logMessageReceived += (message, stack, type) => { if (type == LogType.Error) errors.Add(message); };
        GameManagerScript gm = Launch();

        // A word missing from the table comes back unchanged with a "Couldn't find word" error,
        // while building the dictionary itself must not fail.
        Assert.Equal("Continue", gm.TranslationsSettingsAsset.GetTranslatedValue("日本語", "Continue"));
        Assert.Contains(errors, e => e.StartsWith("Couldn't find word Continue"));
        Assert.DoesNotContain(errors, e => e.StartsWith("Couldn't create translations dictionary"));

        gm.SetGraphicsQualityLevel(2);
        // Level 9 does not exist, so level 2, set just before, stays in place and an error is
        // logged.
        gm.SetGraphicsQualityLevel(9);
        Assert.Equal(2, QualitySettings.GetQualityLevel());
        Assert.Contains("Tried to set a non-existent quality level.", errors);
        ResolutionManager.Instance.SetVSync(1);
        // Likewise SetVSync(7) is expected to be ignored, leaving 1 saved under "VSync".
        ResolutionManager.Instance.SetVSync(7);
        Assert.Equal(1, ObscuredPrefs.GetInt("VSync"));

        // The unknown language is accepted here, and the next run is expected to fall back to
        // English when it loads it.
        gm.ChangeLanguage("Klingon");
        NewRun();
        gm = Launch();
        Assert.Equal("English", gm.CurrentGameSettings.CurrentLanguage);
    }
}
