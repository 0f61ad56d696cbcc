/*
 * Runs the room, the Nexus ring, the pinch wake-up, the title intro and the TV through
 * PersistentScene's GameManagerScript, each in a scene built by a factory registered with
 * EngineHost. Player, Room, Nexus and OnCall build the objects those scenes hold; the facts then
 * drive them only through keys, Interact calls and waits. State crosses scenes through statics
 * such as StartHandler's last action, so each fact sets it before loading a scene and checks it
 * afterwards. Counters are kept in locals or one-element arrays captured by listeners, so the test
 * can read what events fired.
 */
using System.Collections.Generic;
using TriggerSystem;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class RoomAndNexusTests : EngineTest
{
    /// <summary>The player as the room and Nexus hold it: a Player with its model's Animator as first child.</summary>
    static Animator Player(params string[] states)
    {
        // The kinematic Rigidbody sits on the root object, while the Animator sits on a child;
        // callers reach the root as anim.transform.parent, and the facts find the Animator again
        // with GetChild(0).
        GameObject player = new GameObject("Player");
        player.AddComponent<Rigidbody>().isKinematic = true;
        Animator anim = PersistentScene.Child(player, "Model").AddComponent<Animator>();
        foreach (string state in states)
            anim.AddState(state, 1f, state.StartsWith("Loop") || state == "ReadOnTheFloor");
        // FinishStartLoop is the flag the wake-up test expects to be set once input ends the idle
        // loop.
        anim.AddParameter("FinishStartLoop", AnimatorControllerParameterType.Bool);
        anim.AddParameter("Speed", AnimatorControllerParameterType.Float);
        return anim;
    }

    static StartHandler Room(List<GameObject> deco, int[] animDone)
    {
        Animator anim = Player("Idle", "ReadOnTheFloor", "LoopKotatsu");
        // The two idle states carry ActivateInputLoop. After a load, the test expects
        // StartHandler.Looping and InputManager.DisableMovements to be set while either state
        // plays.
        anim.AddBehaviour<ActivateInputLoop>("ReadOnTheFloor");
        anim.AddBehaviour<ActivateInputLoop>("LoopKotatsu");
        StartHandler sh = new GameObject("StartHandler").AddComponent<StartHandler>();
        // StartHandler is given the Player root, not the Model child that holds the Animator.
        sh.madotsuki = anim.transform.parent;
        sh.saveStartPosition = new GameObject("Save").transform;
        sh.FloorPosition1 = new GameObject("Floor1").transform;
        sh.FloorPosition2 = new GameObject("Floor2").transform;
        sh.KotatsuPosition = new GameObject("Kotatsu").transform;
        sh.DiaryObjectsOnFloor = new GameObject("Diary");
        // The diary props get their own FinishStartLoop parameter and start inactive.
        sh.DiaryObjectsOnFloor.AddComponent<Animator>().AddParameter("FinishStartLoop", AnimatorControllerParameterType.Bool);
        sh.DiaryObjectsOnFloor.SetActive(false);
        sh.AudioSourceToPlayClips = sh.gameObject.AddComponent<AudioSource>();
        sh.RoomCamera = new GameObject("RoomCamera").AddComponent<Camera>();
        sh.RoomCameraTrigger = new GameObject("RoomCameraTrigger");
        sh.BedTrigger = new GameObject("BedTrigger");
        sh.ScriptableBooleanForYReset = ScriptableObject.CreateInstance<ScriptableBoolean>();
        // Three decoration groups are made and are also appended to deco. A Save wake-up is
        // expected to leave only the first of them active.
        for (int i = 0; i < 3; i++)
        {
            GameObject group = new GameObject("Deco" + i);
            deco.Add(group);
            sh.RoomObjectGroups.Add(group);
        }
        sh.RoomWeatherGroups.Add(new GameObject("Rain"));
        sh.OnAnimDoneEvents = new UnityEvent();
        // The array is shared with the caller, so the count each OnAnimDoneEvents call adds is
        // visible to the test.
        sh.OnAnimDoneEvents.AddListener(() => animDone[0]++);
        return sh;
    }

    [Fact]
    public void LoadingASaveWakesInTheRoomIdleLoopThatAnyInputEnds()
    {
        GameManagerScript gm = PersistentScene.Launch();
        List<GameObject> deco = new List<GameObject>();
        int[] animDone = { 0 };
        // The factory fills deco and wires animDone when Room is loaded, which is why deco is only
        // indexed after the load.
        EngineHost.RegisterScene("Room", () => Room(deco, animDone));
        Frames(10);

        // The last action picks the save wake-up; after the load the test expects it to be
        // consumed back to Invalid.
        StartHandler.SetLastAction(RoomAction.Save);
        gm.LoadNewScene("Room");
        Seconds(4f);

        Assert.Equal("Room", SceneManager.GetActiveScene().name);
        Assert.True(deco[0].activeSelf);
        Assert.False(deco[1].activeSelf);
        Assert.Equal(RoomAction.Invalid, StartHandler.GetLastAction());
        Animator anim = GameObject.Find("Player").transform.GetChild(0).GetComponent<Animator>();
        AnimatorStateInfo info = anim.GetCurrentAnimatorStateInfo(0);
        Assert.True(info.IsName("ReadOnTheFloor") || info.IsName("LoopKotatsu"));
        Assert.True(StartHandler.Looping);
        Assert.True(InputManager.DisableMovements);

        // Space is held for two frames and then released. This must end the loop at once, but
        // OnAnimDoneEvents must not fire until the closing animation has run, which the six-second
        // wait covers.
        EngineHost.SetKey(KeyCode.Space, true);
        Frames(2);
        EngineHost.SetKey(KeyCode.Space, false);
        Assert.False(StartHandler.Looping);
        Assert.True(anim.GetBool("FinishStartLoop"));
        Assert.Equal(0, animDone[0]);
        Seconds(6f);
        Assert.Equal(1, animDone[0]);
        // GameObject.Find returns only active objects, so this checks that the bed trigger is live
        // once the start sequence is done.
        Assert.True(GameObject.Find("BedTrigger") != null);
    }

    /// <summary>The Nexus: a ring with one door per level in doors, the first unlocked.</summary>
    static RondellHandler Nexus(Animator player, params string[] doors)
    {
        Camera cam = new GameObject("Main Camera").AddComponent<Camera>();
        // With the MainCamera tag, Camera.main can find this camera; its Animator carries the
        // ZoomIn flag that opening a door sets.
        cam.tag = "MainCamera";
        cam.gameObject.AddComponent<Animator>().AddParameter("ZoomIn", AnimatorControllerParameterType.Bool);
        RondellHandler ring = new GameObject("Rondell").AddComponent<RondellHandler>();
        ring.playerObject = player.transform.parent.gameObject;
        ring.playerAnimator = player;
        // Door i targets levels[i], so at most three door scene names can be passed.
        DreamUnlockables.DreamLevel[] levels = { DreamUnlockables.DreamLevel.SCHOOL_LEVEL_UNLOCKS, DreamUnlockables.DreamLevel.MALL_LEVEL_UNLOCKS, DreamUnlockables.DreamLevel.DOCKS_LEVEL_UNLOCKS };
        for (int i = 0; i < doors.Length; i++)
        {
            GameObject doorObject = PersistentScene.Child(ring.gameObject, "Door" + i);
            LevelDoor door = doorObject.AddComponent<LevelDoor>();
            door.sceneName = doors[i];
            Animator doorAnim = doorObject.AddComponent<Animator>();
            doorAnim.AddState("Closed", 1f, true);
            // Open is half a second long, so the one-second wait after the first Interact is
            // enough for Opened to run.
            doorAnim.AddState("Open", 0.5f);
            door.doorAnimator = doorAnim;
            door.DoorOpenTrigger = doorObject.AddComponent<AnimatorTriggerSystem>();
            UnityEvent opened = new UnityEvent();
            opened.AddListener(door.Opened);
            // The open trigger plays Open on the door's Animator, and only once that animation
            // ends does it raise opened, which calls door.Opened.
            door.DoorOpenTrigger.animatorTriggerList.Add(new AnimationTriggerClass
            {
                classType = AnimationClassType.PlayAnimation, animator = doorAnim, animatorStateName = "Open",
                triggerMethodsAfterAnim = new List<EventTriggerMethod> { new EventTriggerMethod { triggerEvent = opened } },
            });
            door.lockedAudio = doorObject.AddComponent<AudioTrigger>();
            // The locked clip is 44100 single-channel samples at 44100 Hz, so it is one second
            // long.
            door.lockedAudio.audioFile = AudioClip.Create("Locked", 44100, 1, 44100, false);
            // doorOrder keeps the order of the doors argument, so the facts can read school, mall
            // and docks back by index.
            ring.doorOrder.Add(new Door { targetLevel = levels[i], doorInstance = door });
        }
        return ring;
    }

    [Fact]
    public void NexusShowsTheUnlockedDoorsAndADoorOpensThenLoadsItsLevel()
    {
        GameManagerScript gm = PersistentScene.Launch();
        Frames(10);
        gm.UnlockLevel(DreamUnlockables.DreamLevel.SCHOOL_LEVEL_UNLOCKS, false);
        // Only school and docks are unlocked. The mall door is therefore expected hidden, even
        // though it has a scene name.
        gm.UnlockLevel(DreamUnlockables.DreamLevel.DOCKS_LEVEL_UNLOCKS, false);
        RondellHandler ring = null;
        // The factory assigns the ring it builds to the captured local, so the test can reach the
        // doors after the load.
        EngineHost.RegisterScene("Nexus", () => ring = Nexus(Player("Idle"), "School_Entrance", "Mall_Entrance", ""));
        gm.LoadNewScene("Nexus");
        Seconds(4f);

        // Two doors are shown (school and docks) and one is hidden (mall), so the distance is
        // expected to be 2 + 2 = 4, within two decimals.
        LevelDoor school = ring.doorOrder[0].doorInstance, mall = ring.doorOrder[1].doorInstance, docks = ring.doorOrder[2].doorInstance;
        Assert.True(school.gameObject.activeSelf);
        Assert.False(mall.gameObject.activeSelf);
        Assert.True(docks.gameObject.activeSelf);
        Assert.Equal(4f, Vector3.Distance(ring.transform.position, school.transform.position), 2); // base 2 + 1 per shown door

        // A door without a scene is locked: it only plays the locked sound.
        docks.Interact();
        Assert.True(docks.lockedAudio.targetSource.isPlaying);
        Assert.False(docks.IsOpen);

        // The first Interact on an unlocked door opens it and zooms the camera; the second
        // Interact on the open door loads its scene.
        school.Interact();
        Seconds(1f);
        Assert.True(school.IsOpen);
        Assert.True(Camera.main.GetComponent<Animator>().GetBool("ZoomIn"));
        school.Interact();
        Seconds(4f);
        Assert.Equal("School_Entrance", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void HoldingPinchWakesTheDreamerBackToTheRoomAndReleasingCancels()
    {
        GameManagerScript gm = PersistentScene.Launch();
        Frames(10);
        PinchCircleMaskTimer mask = gm.PinchCircleMask;
        // One GameEvent instance links the WakeUp state behaviour, which raises it, to the
        // listener, which counts the raises.
        GameEvent woke = ScriptableObject.CreateInstance<GameEvent>();
        int wokeCount = 0;
        Animator player = null;
        EngineHost.RegisterScene("Nexus", () =>
        {
            player = Player("Idle", "HalfPinch", "HalfPinchBackwards", "WakeUp");
            player.AddBehaviour<WakeUp>("WakeUp").OnWakeUP = woke;
            GameEventListener listener = new GameObject("WakeListener").AddComponent<GameEventListener>();
            listener.Event = woke;
            listener.Response = new UnityEvent();
            listener.Response.AddListener(() => wokeCount++);
            // Nexus is built only so the player sits in a ring with one door; its return value is
            // not needed here.
            Nexus(player, "School_Entrance");
        });
        gm.LoadNewScene("Nexus");
        Seconds(4f);

        // A short press is let go before the pinch completes: the pinch plays backwards.
        EngineHost.SetKey(KeyCode.Q, true);
        Frames(2);
        // The pinch mask is expected active two frames into the press, while the player is in
        // HalfPinch.
        Assert.True(mask.gameObject.activeSelf);
        Assert.True(player.GetCurrentAnimatorStateInfo(0).IsName("HalfPinch"));
        EngineHost.SetKey(KeyCode.Q, false);
        Frames(2);
        Assert.True(player.GetCurrentAnimatorStateInfo(0).IsName("HalfPinchBackwards"));
        Seconds(1f);
        Assert.False(mask.gameObject.activeSelf);
        Assert.Equal(0, wokeCount);
        Assert.Equal("Nexus", SceneManager.GetActiveScene().name);

        // Held to the end, the mask's clip event wakes the dreamer.
        EngineHost.SetKey(KeyCode.Q, true);
        // Held down, the wake-up must not have arrived after 1.5 seconds but must have arrived
        // once by 3 seconds. It also records Sleep as the last action, which leads to the Room
        // load.
        Frames(2);
        Assert.True(mask.gameObject.activeSelf);
        Seconds(1.5f);
        Assert.Equal(0, wokeCount);
        Seconds(1.5f);
        Assert.Equal(1, wokeCount);
        Assert.Equal(RoomAction.Sleep, StartHandler.GetLastAction());
        Seconds(4f);
        Assert.Equal("Room", SceneManager.GetActiveScene().name);
    }

    /// <summary>
    /// Target counts how many times Hit is called, so each trigger built by OnCall can be checked
    /// on its own.
    /// </summary>
    public class Target : MonoBehaviour
    {
        public int Hits;
        public void Hit() { Hits++; }
    }

    static EventTriggerSystem OnCall(Target target)
    {
        EventTriggerSystem ets = target.gameObject.AddComponent<EventTriggerSystem>();
        // The single command calls Hit by name, with an OnCall start condition. Hits therefore
        // counts how often the owner of the EventTriggerSystem runs it.
        ets.eventCommands = new List<MallTrigger> { new MallTrigger { triggerScript = target, triggerMethod = "Hit", startCondition = EventCondition.OnCall } };
        return ets;
    }

    [Fact]
    public void TheTitleShowsOnceAfterTheStreetIntroAndAnyInputFadesItOut()
    {
        GameManagerScript gm = PersistentScene.Launch();
        Frames(10);
        RoomIntro intro = null;
        Target shown = null, faded = null;
        // Loading Street_Intro before Room is what is expected to make the title show on that Room
        // load.
        EngineHost.RegisterScene("Street_Intro", () => new GameObject("Street").AddComponent<StreetIntroHelper>());
        EngineHost.RegisterScene("Room", () =>
        {
            StartHandler sh = Room(new List<GameObject>(), new int[1]);
            GameObject introObj = new GameObject("RoomIntro");
            // The intro object stays inactive while its fields are wired. Unity defers Awake and
            // OnEnable of components added to an inactive object until it is activated, so
            // RoomIntro starts with every reference in place.
            introObj.SetActive(false);
            intro = introObj.AddComponent<RoomIntro>();
            intro.startHandler = sh;
            intro.TitleFader = introObj.AddComponent<FadeLibrary.FadeBetweenImageColor>();
            intro.introTrigger = OnCall(shown = new GameObject("Title").AddComponent<Target>());
            intro.ev = OnCall(faded = new GameObject("TitleOut").AddComponent<Target>());
            intro.pressButtonMessage = new GameObject("PressButton");
            intro.pressButtonMessage.SetActive(false);
            intro.PressButtonText = intro.pressButtonMessage.AddComponent<Text>();
            intro.bedCollider = new GameObject("Bed").AddComponent<BoxCollider>();
            intro.introCollder = introObj.AddComponent<BoxCollider>();
            intro.introCollder.enabled = false;
            introObj.SetActive(true);
        });
        gm.LoadNewScene("Street_Intro");
        Seconds(4f);
        StartHandler.SetLastAction(RoomAction.Save);    // the intro's own wake-up (SleepViolentIdle) reaches Steam, which quits here
        gm.LoadNewScene("Room");
        Seconds(4f);

        // The title trigger runs once, the flag that asks for it is cleared, a popup is marked
        // open, and the bed collider is kept off until the intro allows it.
        Assert.Equal(1, shown.Hits);
        Assert.False(gm.ShowTitleOnRoom);
        Assert.True(CanvasManager.Instance.OtherPopupOpen);
        Assert.False(intro.bedCollider.enabled);
        EngineHost.SetKey(KeyCode.Space, true);       // input before the title allows it only ends the idle loop
        Frames(2);
        EngineHost.SetKey(KeyCode.Space, false);
        Assert.Equal(0, faded.Hits);

        // After AllowFadeOut, the press-button message shows; the next input runs the fade-out
        // trigger and hides the message again.
        intro.AllowFadeOut();
        Frames(2);
        Assert.True(intro.pressButtonMessage.activeSelf);
        EngineHost.SetKey(KeyCode.Space, true);
        Frames(2);
        EngineHost.SetKey(KeyCode.Space, false);
        Assert.Equal(1, faded.Hits);
        Assert.False(intro.pressButtonMessage.activeSelf);
        intro.AllowBedCollider();
        Frames(1);
        Assert.True(intro.bedCollider.enabled);
        // The popup flag is expected to clear within 7.5 seconds after the fade-out starts.
        Seconds(7.5f);
        Assert.False(CanvasManager.Instance.OtherPopupOpen);

        // Back in the room from elsewhere, the title is not shown again.
        gm.LoadNewScene("Nexus");
        Seconds(4f);
        gm.LoadNewScene("Room");
        Seconds(4f);
        // Reloading Room runs the factory again, so intro and shown now refer to fresh objects.
        // The new intro is expected inactive, and its title trigger is never run.
        Assert.False(intro.gameObject.activeSelf);
        Assert.Equal(0, shown.Hits);
    }

    [Fact]
    public void TheTvTogglesAndInTheDreamRoomStartsTheOwnedCartridgesGame()
    {
        GameManagerScript gm = InventoryTests.InPlay();
        Item witch = InventoryTests.NewItem(gm.CollectiblesObtained, "Witch Cartridge", Item.ItemCategory.Collectibles);
        // The Witch cartridge is wired into the cartridge menu here, but it is added to the owned
        // collectibles only before the third Interact.
        InventoryTests.CartridgeMenu(gm, witch);
        Material off = new Material((Shader)null), screen = new Material((Shader)null);
        RoomTV tv = null;
        EngineHost.RegisterScene("Room Dream Version", () =>
        {
            Animator player = Player("Idle", "PlayFamicom");
            player.transform.parent.tag = "Player";
            new GameObject("FamicomAnimatedObjects").AddComponent<Animator>().AddState("Famicom_Objects", 3f);
            new GameObject("Virtual_Camera_Room_Trigger");
            tv = new GameObject("TV").AddComponent<RoomTV>();
            // Slot 1 of the TV's materials is the screen. It holds off when the TV is off and one
            // of randomShownScreens when on, and the facts compare it by reference.
            tv.gameObject.AddComponent<MeshRenderer>().sharedMaterials = new[] { new Material((Shader)null), off };
            tv.offMaterial = off;
            tv.randomShownScreens.Add(screen);
            tv.TVLight = new GameObject("TVLight");
            tv.TvCamera = new GameObject("TvCamera").AddComponent<RelativePlayerCamera>();
            tv.RoomCamera = new GameObject("RoomCamera").AddComponent<RelativePlayerCamera>();
            foreach (RelativePlayerCamera cam in new[] { tv.TvCamera, tv.RoomCamera })
                cam.connectedCamera = cam.gameObject.AddComponent<Camera>();
            tv.TvPrompt = new GameObject("TvPrompt").AddComponent<ShowAndHide>();
            tv.onSound = tv.gameObject.AddComponent<AudioTrigger>();
            tv.offSound = tv.gameObject.AddComponent<AudioTrigger>();
            tv.activeSound = tv.gameObject.AddComponent<AudioTrigger>();
            foreach (AudioTrigger sound in new[] { tv.onSound, tv.offSound, tv.activeSound })
            {
                sound.createOwnAudioSource = true;
                // Each clip is 44100 × 5 samples at 44100 Hz, so five seconds long; it is still
                // playing at the 1.5-second checks.
                sound.audioFile = AudioClip.Create("Tv", 44100 * 5, 1, 44100, false);
            }
        });
        gm.LoadNewScene("Room Dream Version");
        Seconds(4f);

        // With no cartridge the TV only turns on and off.
        tv.Interact();
        Seconds(1.5f);
        Assert.Same(screen, tv.GetComponent<Renderer>().sharedMaterials[1]);
        Assert.True(tv.TVLight.activeSelf && tv.activeSound.targetSource.isPlaying);
        Assert.False(gm.CartridgeSelectionPanel.activeSelf);
        tv.Interact();
        Seconds(1.5f);
        Assert.Same(off, tv.GetComponent<Renderer>().sharedMaterials[1]);
        Assert.False(tv.TVLight.activeSelf || tv.activeSound.targetSource.isPlaying);
        Assert.True(tv.offSound.targetSource.isPlaying);

        // One owned cartridge is picked by the selection at once, and its game loads.
        gm.AddCollectible("Witch Cartridge");
        // With one owned cartridge, the selection is expected to pick it without showing the
        // panel. The TV disables itself and inputs, the player plays PlayFamicom, and the last
        // action becomes Famicon before WitchGame loads.
        tv.Interact();
        Seconds(1f);
        Assert.False(tv.enabled);
        Assert.True(InputManager.DeactiveInputs);
        Assert.True(GameObject.Find("Player").transform.GetChild(0).GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("PlayFamicom"));
        Seconds(6f);
        Assert.Equal(RoomAction.Famicon, StartHandler.GetLastAction());
        Assert.Equal("WitchGame", SceneManager.GetActiveScene().name);
    }
}
