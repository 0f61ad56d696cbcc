/*
 * Tests Steam achievements, a store check, camera rigs and image effects. Every achievement path
 * ends in a licence check that asks the host to quit before Steam starts; this shows through
 * EngineHost.QuitRequested and through EngineHost.Run returning fewer frames than it was asked
 * for. The camera tests build their scenes from bare components. Wake sets fields while the object
 * is inactive, so Awake and OnEnable see them. After running frames, the tests compare offsets,
 * transforms, profiles, layers and material values, with tolerances where motion is smoothed.
 */
using Cinemachine;
using Steamworks;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.PostProcessing;
using UnityEngine.Timeline;
using Xunit;

public class SteamAndCameraTests : EngineTest
{
    [Fact]
    public void UnlockingAnAchievementRunsTheLicenceCheckWhichQuitsBeforeSteamStarts()
    {
        GameManagerScript gm = InventoryTests.InPlay();

        gm.UnlockAchievement(SteamManager.Achievements.FINISH_INTRO);

        // The quit request is made during the unlock call itself. Steam is never running, no
        // achievements are listed, and Run then advances zero frames.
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
        // The 1 s delay has not run out after 30 frames, so all 30 run and no quit has been asked
        // for yet.
        Assert.Equal(30, EngineHost.Run(30));
        Assert.False(EngineHost.QuitRequested);
        // Within the next 60 frames the delayed unlock fires, and Run stops early.
        Assert.True(EngineHost.Run(60) < 60);
        Assert.True(EngineHost.QuitRequested);

        // NewRun gives a fresh host, so the quit flag checked next comes only from this component.
        NewRun();
        InventoryTests.InPlay();
        // On an active object, Unity runs OnEnable inside AddComponent, before AchievementToUnlock
        // is assigned, and the quit request still follows.
        new GameObject("Ufo").AddComponent<UnlockAchievementOnEnable>().AchievementToUnlock = SteamManager.Achievements.STARE_UFO;
        Assert.True(EngineHost.QuitRequested);
        Assert.False(SteamAPI.IsSteamRunning());
    }

    [Fact]
    public void TheDmmStoreCheckFailsAndQuits()
    {
        new GameObject("DMM").AddComponent<DMM_Manager>();
        // The store check fails on the first frame: Run stops after one frame with a quit request.
        Assert.Equal(1, EngineHost.Run(10));
        Assert.True(EngineHost.QuitRequested);
    }

    [Fact]
    public void TheFollowCameraAndItsPostProcessingTakeTheValuesTheLevelSets()
    {
        CameraBehaviour cam = InventoryTests.MainCamera();
        // x_offset is set by hand so the later asserts show SetOffSet and ResetSetOffSet leave the
        // x axis alone.
        cam.x_offset = 1f;
        PostProcessingBehaviour post = cam.GetComponent<PostProcessingBehaviour>();
        PostProcessingProfile levelProfile = post.profile;
        PostProcessingProfile dream = ScriptableObject.CreateInstance<PostProcessingProfile>();
        ChangePostProcessing change = cam.gameObject.AddComponent<ChangePostProcessing>();
        // Index 0 is the level's own profile, which RevertToLastPostProcessing goes back to.
        change.MyProfiles = new[] { levelProfile, dream };
        UnityStandardAssets.ImageEffects.Blur blur = cam.gameObject.AddComponent<UnityStandardAssets.ImageEffects.Blur>();
        BlurAnimHelper blurAnim = cam.gameObject.AddComponent<BlurAnimHelper>();
        blurAnim.BlurComponent = blur;
        blurAnim.BlurLevel = 2.9f;
        blurAnim.BlurSpread = 0.25f;
        // One frame lets the added components start before anything is called on them.
        Frames(1);

        cam.SetOffSet(y: 5f, z: -6f);
        // Named arguments change only y and z; x keeps its 1.
        Assert.Equal(new Vector3(1f, 5f, -6f), new Vector3(cam.x_offset, cam.y_offset, cam.z_offset));
        cam.ResetSetOffSet();
        // The reset puts back y 3 and z -10 and still leaves x at 1.
        Assert.Equal(new Vector3(1f, 3f, -10f), new Vector3(cam.x_offset, cam.y_offset, cam.z_offset));
        cam.StartBlur();
        cam.StartBloom();
        // Blur and bloom switch depth of field and bloom on the level profile object itself, not
        // on a copy.
        Assert.True(levelProfile.depthOfField.enabled && levelProfile.bloom.enabled);
        cam.StopBlur();
        Assert.False(levelProfile.depthOfField.enabled);

        cam.ItemPostPro();
        // Showing an item swaps in the camera's item profile, and ItemBackPostPro restores the
        // level's own profile.
        Assert.Same(cam.ItemPsotProcessing, post.profile);
        cam.ItemBackPostPro();
        Assert.Same(levelProfile, post.profile);

        change.NextPostProcessing();
        Assert.Same(dream, post.profile);
        change.RevertToLastPostProcessing();
        Assert.Same(levelProfile, post.profile);

        // A BlurLevel of 2.9 ends up as 2 iterations, so the fraction is dropped; BlurSpread
        // passes through as it is.
        Assert.Equal(2, blur.iterations);
        Assert.Equal(0.25f, blur.blurSpread);
    }

    /// <summary>A component added to an inactive object, set up, then woken (for components that read their fields in Awake/OnEnable).</summary>
    static T Wake<T>(GameObject go, System.Action<T> setup) where T : Component
    {
        // The earlier active state is remembered so the object ends up as it started.
        bool active = go.activeSelf;
        // Deactivating first delays Awake and OnEnable until after setup has run.
        go.SetActive(false);
        T c = go.AddComponent<T>();
        setup(c);
        go.SetActive(active);
        return c;
    }

    [Fact]
    public void TheCameraRigsMoveTurnZoomShakeAndFadeAsTheyAreSetUp()
    {
        PlayerMovementTests.Player(new Vector3(0f, 1f, 0f));
        PlayerMovementTests.Block(0f, 0f, 40f);
        GameObject wall = new GameObject("Wall");
        wall.transform.position = new Vector3(0f, 1f, -5f);
        // The wall stands at z -5 on layer 9, between the eye at z -10 and the player at z 0, all
        // at height 1.
        wall.layer = 9;
        wall.AddComponent<BoxCollider>();
        wall.AddComponent<MeshRenderer>().material = new Material(Shader.Find("Standard"));
        HideCloseObjects hide = new GameObject("Hide").AddComponent<HideCloseObjects>();
        hide.RaycastStart = new GameObject("Eye").transform;
        hide.RaycastStart.position = new Vector3(0f, 1f, -10f);
        // The mask covers layer 9, where the wall starts, and layer 19, where a hidden object is
        // moved.
        hide.Mask = (1 << 9) | (1 << 19);
        Transform target = new GameObject("Target").transform;
        CameraFollow3D follow = new GameObject("Follow").AddComponent<CameraFollow3D>();
        follow.currentCameraSetup.target = target;
        follow.currentCameraSetup.offset = new Vector3(0f, 2f, -6f);
        // A mask of 0 selects no layers for the follow rig's collision.
        follow.currentCameraSetup.collisionMask = 0;
        Camera3dSetup close = new Camera3dSetup { target = target, offset = new Vector3(0f, 1f, -3f), smoothness = 0.1f };
        Camera fovCam = new GameObject("FovCam").AddComponent<Camera>();
        Wake<CameraController>(fovCam.gameObject, c => { c.Target = target; c.Follow = CameraController._Follow.FOV; c.Axis = CameraController._FOVAxis.X; });
        CameraShake shake = new GameObject("Shake").AddComponent<CameraShake>();
        LegoCamera lego = Wake<LegoCamera>(new GameObject("Lego"), c =>
        {
            c.FocusTarget = target;
            c.MovementLogic = ScriptableObject.CreateInstance<LegoCameraMovement>();
            c.MovementLogic.Follow = true;
            c.MovementLogic.LookOffset = new Vector3(0f, 3f, -8f);
            c.RotationLogic = ScriptableObject.CreateInstance<LegoCameraRotation>();
            c.RotationLogic.LookAtTarget = true;
        });
        CinemachineBrain brain = fovCam.gameObject.AddComponent<CinemachineBrain>();
        CinemachineBrainManipulator cut = new GameObject("Cut").AddComponent<CinemachineBrainManipulator>();
        cut.TargetBrain = brain;
        Frames(120);
        // While the wall blocks the view it sits on layer 19 at half alpha.
        Assert.Equal(19, wall.layer);
        Assert.Equal(0.5f, wall.GetComponent<MeshRenderer>().material.color.a, 1);
        cut.Manipulate();
        // Manipulate switches the brain's default blend to a cut, and RestoreBrainBackup brings
        // back the 2 s blend.
        Assert.Equal(CinemachineBlendDefinition.Style.Cut, brain.m_DefaultBlend.m_Style);
        cut.RestoreBrainBackup();
        Assert.Equal(2f, brain.m_DefaultBlend.BlendTime);
        // The follow rig rests at the target (origin) plus the offset (0,2,-6).
        Assert.True(Vector3.Distance(new Vector3(0f, 2f, -6f), follow.transform.position) < 0.05f);
        // LegoCamera sits at its LookOffset and, with LookAtTarget on, faces the target.
        Assert.True(Vector3.Distance(new Vector3(0f, 3f, -8f), lego.transform.position) < 0.01f);
        Assert.True(Vector3.Angle(lego.transform.forward, target.position - lego.transform.position) < 0.1f);

        // The rig eases toward the close setup while the target moves to x -10.
        follow.LerpToCameraSetup(close);
        target.position = new Vector3(-10f, 0f, 0f);
        shake.ShakeCamera(5f, 1f);
        Frames(10);
        Assert.NotEqual(Quaternion.identity, shake.transform.localRotation);
        Seconds(2f);
        // After 2 s the offset has reached close's, so the position is (-10,0,0) + (0,1,-3) =
        // (-10,1,-3).
        Assert.True(Vector3.Distance(close.offset, follow.Offset) < 0.1f);
        Assert.True(Vector3.Distance(new Vector3(-10f, 1f, -3f), follow.transform.position) < 0.05f);
        Assert.Equal(25f, fovCam.fieldOfView, 3);
        wall.transform.position = new Vector3(5f, 1f, -5f);
        // Moving the wall off the line should unhide it; ResetCameraSetup puts the original offset
        // back at once.
        follow.ResetCameraSetup();
        Assert.Equal(new Vector3(0f, 2f, -6f), follow.Offset);
        Seconds(4f);
        // By now the shake has ended, the rotation is back to identity, and the wall is on layer 9
        // at full alpha.
        Assert.Equal(Quaternion.identity, shake.transform.localRotation);
        Assert.Equal(9, wall.layer);
        Assert.Equal(1f, wall.GetComponent<MeshRenderer>().material.color.a, 2);
    }

    [Fact]
    public void TheMaskFocusEdgeAndDistortEffectsSetTheirProfileAndMaterialValues()
    {
        PlayerMovementTests.Player(new Vector3(0f, 1f, 0f), "UboaMask");
        PlayerMovementTests.Block(0f, 0f, 40f);
        PostProcessingBehaviour post = InventoryTests.MainCamera().GetComponent<PostProcessingBehaviour>();
        PostProcessingProfile level = post.profile;
        ColorGradingModel.Settings grading = level.colorGrading.settings;
        // The colour-grading settings are a struct, so they are changed on a copy and then written
        // back to the profile.
        grading.basic.postExposure = 0.5f;
        level.colorGrading.settings = grading;
        PostProcessingProfile maskProfile = BrightnessManager.Instance.UboaMaskPostProcessing = ScriptableObject.CreateInstance<PostProcessingProfile>();
        GameObject maskGo = new GameObject("UboaMask");
        maskGo.AddComponent<AudioSource>();
        // The mask object gets an inactive WhiteOutMiniCutscene child with an empty timeline, plus
        // FadeCircle and FadeFull under it.
        GameObject whiteout = PersistentScene.Child(maskGo, "WhiteOutMiniCutscene", false);
        whiteout.AddComponent<PlayableDirector>().playableAsset = ScriptableObject.CreateInstance<TimelineAsset>();
        PersistentScene.Child(whiteout, "FadeCircle");
        PersistentScene.Child(whiteout, "FadeFull");
        UboaMaskController mask = maskGo.AddComponent<UboaMaskController>();
        mask.EvilSoundsClip = ScriptableObject.CreateInstance<ScriptableAudioClip>();
        mask.ExposureOffset = -1f;

        PostProcessingBehaviour paper = new GameObject("Paper").AddComponent<PostProcessingBehaviour>();
        paper.profile = level;
        ManipulatePostProcess focus = Wake<ManipulatePostProcess>(paper.gameObject, c => c.targetBehaviour = paper);
        EdgeLines edges = post.gameObject.AddComponent<EdgeLines>();
        edges.Threshold = 0.2f;
        DistortImageEffect distort = post.gameObject.AddComponent<DistortImageEffect>();
        distort.EffectMat = new Material(Shader.Find("Distort"));
        distort.EffectMat.SetFloat("_Magnitude", 0.02f);
        distort.Duration = 0.5f;
        Frames(30);

        // Holding C puts the mask on.
        EngineHost.SetKey(KeyCode.C, true);
        focus.MakeReadable();
        distort.Distort(0.5f);
        Seconds(1.5f);
        Assert.True(mask.MaskIsOn);
        Assert.Same(maskProfile, post.profile);
        // The mask profile's exposure is the level's 0.5 plus ExposureOffset -1, which gives -0.5.
        Assert.Equal(-0.5f, maskProfile.colorGrading.settings.basic.postExposure, 4);
        Assert.Equal(0.304f, maskProfile.vignette.settings.intensity, 4);
        Assert.Equal(10f, paper.profile.depthOfField.settings.focusDistance);
        // Distort(0.5) raises _Magnitude from 0.02 to 0.1, and ResetDistortion later sets it back
        // to 0.02.
        Assert.Equal(0.1f, distort.EffectMat.GetFloat("_Magnitude"), 3);
        // EdgeMat is read by reflection: the Threshold field is copied to _Threshold and a
        // _MainTex is bound.
        Material edgeMat = (Material)AoOniTests.Field(edges, "EdgeMat").GetValue(edges);
        Assert.Equal(0.2f, edgeMat.GetFloat("_Threshold"));
        Assert.NotNull(edgeMat.GetTexture("_MainTex"));

        // The vignette keeps changing, 0.304 at the earlier check, so the highest value over 360
        // frames is taken as the peak, 0.32.
        float peak = 0f;
        for (int i = 0; i < 360; i++, Frames(1))
            peak = Mathf.Max(peak, maskProfile.vignette.settings.intensity);
        Assert.Equal(0.32f, peak, 4);
        EngineHost.SetKey(KeyCode.C, false);
        focus.ResetProfile();
        distort.ResetDistortion();
        Frames(1);
        // Releasing C and resetting return both behaviours to the level profile within one frame.
        Assert.False(mask.MaskIsOn);
        Assert.Same(level, post.profile);
        Assert.Same(level, paper.profile);
        Assert.Equal(0.02f, distort.EffectMat.GetFloat("_Magnitude"));
    }
}
