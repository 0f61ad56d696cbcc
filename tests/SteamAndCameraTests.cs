using Steamworks;
using UnityEngine;
using UnityEngine.PostProcessing;
using Xunit;

public class SteamAndCameraTests : EngineTest
{
    [Fact]
    public void UnlockingAnAchievementRunsTheLicenceCheckWhichQuitsBeforeSteamStarts()
    {
        GameManagerScript gm = InventoryTests.InPlay();

        gm.UnlockAchievement(SteamManager.Achievements.FINISH_INTRO);

        Assert.True(EngineHost.QuitRequested);
        Assert.False(SteamAPI.IsSteamRunning());
        Assert.Empty(SteamManager.Instance.GetAchList());
        Assert.Equal(0, EngineHost.Run(60));
    }

    [Fact]
    public void AchievementComponentsReachTheSameCheck()
    {
        InventoryTests.InPlay();
        GameObject go = new GameObject("Ending");
        go.SetActive(false);
        AchievementAfterDelay delayed = go.AddComponent<AchievementAfterDelay>();
        delayed.Achievement = SteamManager.Achievements.SECRET_ENDING;
        delayed.Delay = 1f;
        go.SetActive(true);
        Assert.Equal(30, EngineHost.Run(30));
        Assert.False(EngineHost.QuitRequested);
        Assert.True(EngineHost.Run(60) < 60);
        Assert.True(EngineHost.QuitRequested);

        NewRun();
        InventoryTests.InPlay();
        new GameObject("Ufo").AddComponent<UnlockAchievementOnEnable>().AchievementToUnlock = SteamManager.Achievements.STARE_UFO;
        Assert.True(EngineHost.QuitRequested);
        Assert.False(SteamAPI.IsSteamRunning());
    }

    [Fact]
    public void TheDmmStoreCheckFailsAndQuits()
    {
        new GameObject("DMM").AddComponent<DMM_Manager>();
        Assert.Equal(1, EngineHost.Run(10));
        Assert.True(EngineHost.QuitRequested);
    }

    [Fact]
    public void TheFollowCameraAndItsPostProcessingTakeTheValuesTheLevelSets()
    {
        CameraBehaviour cam = InventoryTests.MainCamera();
        cam.x_offset = 1f;
        PostProcessingBehaviour post = cam.GetComponent<PostProcessingBehaviour>();
        PostProcessingProfile levelProfile = post.profile;
        PostProcessingProfile dream = ScriptableObject.CreateInstance<PostProcessingProfile>();
        ChangePostProcessing change = cam.gameObject.AddComponent<ChangePostProcessing>();
        change.MyProfiles = new[] { levelProfile, dream };
        UnityStandardAssets.ImageEffects.Blur blur = cam.gameObject.AddComponent<UnityStandardAssets.ImageEffects.Blur>();
        BlurAnimHelper blurAnim = cam.gameObject.AddComponent<BlurAnimHelper>();
        blurAnim.BlurComponent = blur;
        blurAnim.BlurLevel = 2.9f;
        blurAnim.BlurSpread = 0.25f;
        Frames(1);

        cam.SetOffSet(y: 5f, z: -6f);
        Assert.Equal(new Vector3(1f, 5f, -6f), new Vector3(cam.x_offset, cam.y_offset, cam.z_offset));
        cam.ResetSetOffSet();
        Assert.Equal(new Vector3(1f, 3f, -10f), new Vector3(cam.x_offset, cam.y_offset, cam.z_offset));
        cam.StartBlur();
        cam.StartBloom();
        Assert.True(levelProfile.depthOfField.enabled && levelProfile.bloom.enabled);
        cam.StopBlur();
        Assert.False(levelProfile.depthOfField.enabled);

        cam.ItemPostPro();
        Assert.Same(cam.ItemPsotProcessing, post.profile);
        cam.ItemBackPostPro();
        Assert.Same(levelProfile, post.profile);

        change.NextPostProcessing();
        Assert.Same(dream, post.profile);
        change.RevertToLastPostProcessing();
        Assert.Same(levelProfile, post.profile);

        Assert.Equal(2, blur.iterations);
        Assert.Equal(0.25f, blur.blurSpread);
    }
}
