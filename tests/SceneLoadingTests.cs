/*
 * Tests scene transitions run by GameManagerScript: each test boots the persistent scene, starts a
 * change through LoadNewScene or a scene-change component, advances the simulated clock with
 * Frames or Seconds, and then checks the active scene, the fade image, the time scale, the
 * last-scene history and saved prefs. Scenes registered with EngineHost.RegisterScene build their
 * objects from a callback when they load. Where a test depends on what that callback creates, it
 * registers the scene before calling Boot. Waits are sized to outlast the fade times passed to
 * LoadNewScene, so the asserts see the finished state.
 */
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class SceneLoadingTests : EngineTest
{
    /// <summary>Launches PersistentScene and waits until the main menu background has faded in.</summary>
    static GameManagerScript Boot()
    {
        GameManagerScript gm = PersistentScene.Launch();
        Seconds(1.2f);
        return gm;
    }

    [Fact]
    public void LoadNewSceneFadesSwapsTheSceneAndAutosaves()
    {
        EngineHost.RegisterScene("Nexus", () => new GameObject("NexusMarker"));
        GameManagerScript gm = Boot();

        // The second call comes while the first fade is still running, and the asserts below show
        // it is dropped: School_Entrance never loads.
        gm.LoadNewScene("Nexus", 0f, 1f);
        gm.LoadNewScene("School_Entrance", 0f, 1f);
        // One frame in, the game is paused (time scale 0) and the fade cover is up.
        Frames(1);
        Assert.Equal(0f, Time.timeScale);
        Assert.True(gm.FadeImage.enabled);
        Frames(30);

        Assert.Equal("Nexus", SceneManager.GetActiveScene().name);
        Assert.Equal("Nexus", gm.CurrentSceneName);
        Assert.False(SceneManager.GetSceneByName("MainMenuBackGround").isLoaded);
        Assert.False(SceneManager.GetSceneByName("School_Entrance").isLoaded);
        Assert.NotNull(GameObject.Find("NexusMarker"));
        Assert.False(gm.FadeImage.enabled);
        Assert.Equal(1f, Time.timeScale);
        // LastScenes records the scene that was left, which here is the boot scene
        // MainMenuBackGround.
        Assert.Equal("MainMenuBackGround", gm.LastScenes.First.Value);
        // Finishing the load autosaves, which sets the slot-1 flag in ObscuredPrefs.
        Assert.Equal(1, ObscuredPrefs.GetInt("SaveSlot1Exists", 0));
    }

    [Fact]
    public void EnteringTheRoomPicksTheWakeUpFromTheSceneLeft()
    {
        GameManagerScript gm = Boot();
        // Resetting to Invalid before each trip means the assert can only pass if entering Room
        // wrote the action itself.
        StartHandler.SetLastAction(RoomAction.Invalid);
        gm.LoadNewScene("Mall_WareHouse", 0f, 1f);
        Seconds(1f);
        gm.LoadNewScene("Room", 0f, 1f);
        Seconds(1f);
        // Arriving from Mall_WareHouse gives SleepViolent, while School_Entrance below gives plain
        // Sleep.
        Assert.Equal(RoomAction.SleepViolent, StartHandler.GetLastAction());

        StartHandler.SetLastAction(RoomAction.Invalid);
        gm.LoadNewScene("School_Entrance", 0f, 1f);
        Seconds(1f);
        gm.LoadNewScene("Room", 0f, 1f);
        Seconds(1f);
        Assert.Equal(RoomAction.Sleep, StartHandler.GetLastAction());
    }

    [Fact]
    public void ChangeSceneRollsTheRoomAndLoadSceneRunsOnEnableOrAfterItsDelay()
    {
        GameManagerScript gm = Boot();
        ChangeScene change = new GameObject("Door").AddComponent<ChangeScene>();
        change.sceneName = "Room Dream Version";
        change.fadeColor = Color.red;
        // A probability of 1 forces the roll, so a request for Room Dream Version ends in TheRoom.
        gm.TheRoomProbability = 1f;
        change.Change();
        Frames(2);
        // The door's red fade colour shows through: the red channel is above green two frames in.
        Assert.True(gm.FadeImage.color.r > gm.FadeImage.color.g);
        Frames(30);
        Assert.Equal("TheRoom", SceneManager.GetActiveScene().name);
        // Once the fade ends, the fade colour's red channel is back at 0.
        Assert.Equal(0f, gm.FadeImage.color.r);

        gm.TheRoomProbability = 0f;
        change.sceneName = "Nexus";
        change.optionalSceneName = "Room Dream Version";
        // With the roll off and optionalSceneName set, the asserts show the optional scene loads
        // instead of sceneName.
        change.Change();
        Frames(30);
        Assert.Equal("Room Dream Version", SceneManager.GetActiveScene().name);

        GameObject loader = new GameObject("Loader");
        // The object stays inactive until its fields are set, so OnEnable reads the finished
        // setup.
        loader.SetActive(false);
        LoadScene load = loader.AddComponent<LoadScene>();
        load.SceneName = "Room Dream Version";
        load.SetLastAction = true;
        load.MyRoomAction = RoomAction.Nexus;
        load.SetDreamLevelUnlock = true;
        load.MyDreamLevel = DreamUnlockables.DreamLevel.MALL_LEVEL_UNLOCKS;
        gm.TheRoomProbability = 1f;
        loader.SetActive(true);
        // The last action and the dream unlock are applied inside SetActive, before any frame
        // runs.
        Assert.Equal(RoomAction.Nexus, StartHandler.GetLastAction());
        Assert.True(gm.HasUnlockedLevel(DreamUnlockables.DreamLevel.MALL_LEVEL_UNLOCKS));
        Frames(30);
        Assert.Equal("TheRoom", SceneManager.GetActiveScene().name);

        GameObject delayedLoader = new GameObject("DelayedLoader");
        delayedLoader.SetActive(false);
        LoadScene delayed = delayedLoader.AddComponent<LoadScene>();
        delayed.SceneName = "Street_Intro";
        delayed.EnableDelay = true;
        delayed.DelayTime = 1f;
        delayedLoader.SetActive(true);
        // At 0.9 s the 1 s delay has not run out and the scene is unchanged; by 1.4 s it has
        // switched.
        Seconds(0.9f);
        Assert.Equal("TheRoom", gm.CurrentSceneName);
        Seconds(0.5f);
        Assert.Equal("Street_Intro", gm.CurrentSceneName);
    }

    [Fact]
    public void FadeAssetsFadeTheScreenAndNoFadeLoadsSkipTheCover()
    {
        GameManagerScript gm = Boot();
        FadeScreenBoolean screen = ScriptableObject.CreateInstance<FadeScreenBoolean>();
        screen.FadeColor = Color.white;
        screen.Speed = 2f;
        screen.ReenableInputsWhenDone = true;
        screen.FadeTo();
        Frames(1);
        // FadeTo starts a fade and blocks input within one frame.
        Assert.True(gm.IsFading);
        Assert.True(InputManager.DeactiveInputs);
        Seconds(0.6f);
        Assert.True(gm.FadeImage.enabled);
        // After 0.6 s at speed 2, alpha and the white colour's green channel are past 1, so the
        // values are not held at 1 in that time.
        Assert.True(gm.FadeImage.color.a > 1f);
        Assert.True(gm.FadeImage.color.g > 1f);
        screen.FadeOut();
        Seconds(0.6f);
        Assert.False(gm.FadeImage.enabled);
        Assert.Equal(0f, gm.FadeImage.color.g);
        // Inputs return only because ReenableInputsWhenDone was set.
        Assert.False(InputManager.DeactiveInputs);

        FadeCamera camera = ScriptableObject.CreateInstance<FadeCamera>();
        camera.fadeInSpeed = 2f;
        camera.fadeInDelay = 0.5f;
        camera.FadeIn();
        // Because of the 0.5 s fadeInDelay, nothing is shown at 0.4 s; by 1.1 s the alpha is past
        // 1.
        Seconds(0.4f);
        Assert.False(gm.FadeImage.enabled);
        Seconds(0.7f);
        Assert.True(gm.FadeImage.color.a > 1f);
        camera.fadeOutSpeed = 2f;
        camera.FadeOut();
        Seconds(0.7f);
        Assert.False(gm.FadeImage.enabled);
        // FadeCamera has no re-enable option here, so inputs stay blocked after its fade-out.
        Assert.True(InputManager.DeactiveInputs);

        // After SetNoFadeNoLoad, a load with default arguments never enables the cover and swaps
        // the scene within six frames.
        screen.SetNoFadeNoLoad();
        gm.LoadNewScene("Nexus");
        Frames(1);
        Assert.False(gm.FadeImage.enabled);
        Frames(5);
        Assert.Equal("Nexus", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void LevelSetUpManagerPlacesObjectsByThePreviousScene()
    {
        Transform player = null, fromSchool = null;
        bool eventRan = false;
        // Each time Nexus loads, the callback builds a player, two position markers and a
        // LevelSetUpManager with one entry for each previous scene.
        EngineHost.RegisterScene("Nexus", () =>
        {
            player = new GameObject("Player").transform;
            Transform fromMenu = new GameObject("FromMenu").transform;
            fromMenu.position = new Vector3(9f, 9f, 9f);
            fromSchool = new GameObject("FromSchool").transform;
            fromSchool.position = new Vector3(1f, 2f, 3f);
            LevelSetUpManager setUp = new GameObject("LevelSetUp").AddComponent<LevelSetUpManager>();
            setUp.ScenesTransitionEvents = new List<SceneTransitionEvents>
            {
                Arrival("School_Entrance", player, fromSchool),
                Arrival("MainMenuBackGround", player, fromMenu),
            };
            // The listener sits only on the School_Entrance entry, so eventRan shows which entry
            // ran.
            setUp.ScenesTransitionEvents[0].Events.AddListener(() => eventRan = true);
        });
        GameManagerScript gm = Boot();
        // Passing through School_Entrance makes it the previous scene when Nexus loads.
        gm.LoadNewScene("School_Entrance");
        Frames(30);
        gm.LoadNewScene("Nexus");
        Frames(30);

        // The player lands on FromSchool (1,2,3) and not on FromMenu (9,9,9).
        Assert.Equal(fromSchool.position, player.position);
        Assert.True(eventRan);
    }

    /// <summary>
    /// Builds one entry that moves target onto marker's position when the previous scene is
    /// lastScene, with an empty event list ready for listeners.
    /// </summary>
    static SceneTransitionEvents Arrival(string lastScene, Transform target, Transform marker)
    {
        SceneTransitionEvents arrival = new SceneTransitionEvents();
        arrival.LastSceneName = lastScene;
        arrival.ObjectToSetUp = new[] { new ObjectSetUp { MyObject = target, SetPosition = true, PositionToSet = marker } };
        arrival.Events = new UnityEngine.Events.UnityEvent();
        return arrival;
    }
}
