/*
 * Two engine tests. The first builds the tester's debug menu under a TesterStuffs object and
 * checks that D alone leaves it closed while Ctrl+Alt+D opens it. It then picks dropdown options
 * by their label and calls the menu's handlers, checking the room action, unlocks, frame rate,
 * time scale and a scene load. The second registers a particle prefab with the object pool and
 * checks that an instance is handed out and comes back to the inactive holder once its particles
 * end. Static state the first test touches (time scale, last room action) is put back at its end.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class DebugAndEffectsTests : EngineTest
{
    /// <summary>The tester object of a level: TesterStuffs with its closed DebugMenu panel and the panel's dropdowns and labels.</summary>
    static DebugMenu BuildDebugMenu(out GameObject panel)
    {
        GameObject tester = new GameObject("TesterStuffs");
        // The false argument gives the closed panel the summary describes; the first test asserts
        // it is still inactive after a plain D press.
        GameObject root = PersistentScene.Child(tester, "DebugMenu", false);
        panel = root;
        DebugMenu menu = root.AddComponent<DebugMenu>();
        Dropdown Drop(string name) => PersistentScene.Child(root, name).AddComponent<Dropdown>();
        menu.ScenesDropdown = Drop("Scenes");
        menu.EffectsDropdown = Drop("Effects");
        menu.CollectiblesDropdown = Drop("Collectibles");
        menu.ConceptArtDropdown = Drop("ConceptArt");
        menu.UnlockablesDropdown = Drop("Unlockables");
        menu.AddLevelToDiaryDropdown = Drop("AddLevelToDiary");
        menu.UnlockLevelDropdown = Drop("UnlockLevel");
        menu.CompleteLevelDropdown = Drop("CompleteLevel");
        menu.RoomActionDropdown = Drop("RoomAction");
        menu.SavePresetDropdown = Drop("SavePreset");
        menu.SteamAchievementsDropdown = Drop("SteamAchievements");
        menu.SteamResetAchievementsDropdown = Drop("SteamResetAchievements");
        menu.TimeScaleText = PersistentScene.Child(root, "TimeScale").AddComponent<Text>();
        menu.PlayerSpeedNumberText = PersistentScene.Child(root, "PlayerSpeed").AddComponent<Text>();
        // The panel handed to TesterStuffs is the object whose activeSelf the key-combo test
        // watches.
        tester.AddComponent<TesterStuffs>().DebugObj = panel;
        return menu;
    }

    static int Option(Dropdown dropdown, string text)
    {
        // FindIndex returns -1 when no option has this label, and that -1 is passed as-is to the
        // menu handler.
        return dropdown.options.FindIndex(o => o.text == text);
    }

    [Fact]
    public void CtrlAltDOpensTheDebugMenuWhoseControlsSetTheRoomActionAndLoadAScene()
    {
        EngineHost.RegisterScene("Nexus", () => new GameObject("NexusRing"));
        GameManagerScript gm = PersistentScene.Launch();
        Frames(10);
        DebugMenu menu = BuildDebugMenu(out GameObject panel);

        // D pressed alone first, then released, so the later Ctrl+Alt+D is a fresh press of D with
        // both modifiers already held.
        EngineHost.SetKey(KeyCode.D, true);
        Frames(1);
        Assert.False(panel.activeSelf);
        EngineHost.SetKey(KeyCode.D, false);
        Frames(1);
        EngineHost.SetKey(KeyCode.LeftControl, true);
        EngineHost.SetKey(KeyCode.RightAlt, true);
        EngineHost.SetKey(KeyCode.D, true);
        Frames(2);
        Assert.True(panel.activeSelf);

        menu.SetRoomAction(Option(menu.RoomActionDropdown, "Famicon"));
        Assert.Equal(RoomAction.Famicon, StartHandler.GetLastAction());
        menu.UnlockLevel(Option(menu.UnlockLevelDropdown, "DOCKS_LEVEL_UNLOCKS"));
        Assert.True(gm.HasUnlockedLevel(DreamUnlockables.DreamLevel.DOCKS_LEVEL_UNLOCKS));
        menu.AddUnlockable(Option(menu.UnlockablesDropdown, "DOCKS_FIRST_BOX"));
        Assert.True(gm.HasUnlockedEvent(DreamUnlockables.DocksEvent.DOCKS_FIRST_BOX));
        menu.SetTargetFramerate("30");
        Assert.Equal(30, Application.targetFrameRate);
        menu.DecreaseTimeScale();
        // One decrease from a time scale of 1 gives 0.9, compared to three decimal places.
        Assert.Equal(0.9f, Time.timeScale, 3);
        // Time scale is reset here, and the room action at the end, so these global values don't
        // carry into other tests.
        menu.SetTimeScale(1f);

        menu.LoadScene(Option(menu.ScenesDropdown, "Nexus"));
        // Six seconds of game time are allowed for the Nexus load before the active scene, its
        // root object and the manager's scene name are checked.
        Seconds(6);
        Assert.Equal("Nexus", SceneManager.GetActiveScene().name);
        Assert.NotNull(GameObject.Find("NexusRing"));
        Assert.Equal("Nexus", gm.CurrentSceneName);
        StartHandler.SetLastAction(RoomAction.Invalid);
    }

    [Fact]
    public void PooledInstancesAreHandedOutAndComeBackWhenTheirParticlesEnd()
    {
        GameObject prefab = new GameObject("Ripple");
        prefab.AddComponent<PoolObject>().objectType = ObjectType.RainDrops2;
        ParticleSystem.MainModule ripples = prefab.AddComponent<ParticleSystem>().main;
        ripples.loop = false;
        ripples.duration = 0.2f;
        ripples.startLifetime = 0.2f;
        prefab.AddComponent<AutoDestroyParticle>().PoolObj = prefab.GetComponent<PoolObject>();
        // The prefab itself stays inactive; the pool fills its inactive holder with two copies, as
        // the child count of 2 below confirms.
        prefab.SetActive(false);
        ObjPoolManager pool = new GameObject("ObjPoolManager").AddComponent<ObjPoolManager>();
        pool.objectsToPool.Add(new ObjectEntry { prefab = prefab, count = 2 });
        Frames(1);

        Assert.Same(pool, ObjPoolManager.Manager);
        GameObject inactive = pool.GetInactiveHolder();
        Assert.Equal(2, inactive.transform.childCount);
        GameObject ripple = ObjPoolManager.Manager.GetObject(ObjectType.RainDrops2);
        Assert.True(ripple.activeSelf);
        // No entry was registered for RainDrops3, so the pool returns null for it.
        Assert.Null(ObjPoolManager.Manager.GetObject(ObjectType.RainDrops3));

        // Parented to the surface it landed on, as RainCollision does; once its particles are gone,
        // AutoDestroyParticle hands it back through PoolObject.
        ripple.transform.SetParent(new GameObject("Puddle").transform);
        // Six frames are too short for the 0.2 s duration plus 0.2 s lifetime, so the ripple is
        // still out; a full second later it is back.
        Frames(6);
        Assert.True(ripple.activeSelf);
        Seconds(1);
        Assert.False(ripple.activeSelf);
        Assert.Same(inactive.transform, ripple.transform.parent);
        // The same instance that came back is handed out again, not the other pooled copy.
        Assert.Same(ripple, ObjPoolManager.Manager.GetObject(ObjectType.RainDrops2));
    }
}
