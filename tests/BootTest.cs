using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class BootTest : EngineTest
{
    [Fact]
    public void BootAppliesTheSavedSettingsAndOpensTheMainMenuBackground()
    {
        ObscuredPrefs.SetFloat("MasterVolume", 0.5f);
        ObscuredPrefs.SetString("Language", "日本語");
        ObscuredPrefs.Save();
        NewRun();

        GameManagerScript gm = PersistentScene.Launch();
        float db;
        Assert.True(gm.Mixer.GetFloat("MasterVol", out db));
        Assert.Equal(-80f, db);

        Frames(10);

        Assert.Equal("MainMenuBackGround", SceneManager.GetActiveScene().name);
        Assert.Equal("日本語", gm.CurrentGameSettings.CurrentLanguage);
        Assert.Equal(0.5f, gm.CurrentGameSettings.MasterVolume);
        gm.Mixer.GetFloat("MasterVol", out db);
        Assert.Equal(GameManagerScript.LinearToDecibel(0.5f), db);
        gm.Mixer.GetFloat("MusicVol", out db);
        Assert.Equal(0f, db);
        Assert.Equal(0.5f, gm.SliderMasterVolume.value);
        Assert.Equal("MenuSubmitJapanese", gm.standaloneInputModule.submitButton);
        Assert.True(Screen.fullScreen);
    }
}
