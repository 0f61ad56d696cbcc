/*
 * Drives character and motion components through EngineHost's simulated keys, axes and clock
 * (Frames and Seconds from EngineTest), then asserts on animator flags, sound playback, positions,
 * unlocked events and the InputManager input lock. Each test builds its scene from new GameObjects
 * plus factory helpers borrowed from other test classes (InventoryTests, EnemyAndNpcTests,
 * PlayerMovementTests, AoOniTests). Time is advanced in steps chosen to fall on either side of a
 * component's timing. A check that fails after one step and passes after the next therefore pins
 * when something happens, not just that it happens.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using TriggerSystem;
using Xunit;

public class CharacterAndMotionTests : EngineTest
{
    /// <summary>
    /// Gives the character its own Animator, so the tests can read back the bools the behaviour
    /// sets on it.
    /// </summary>
    static CharacterBehaviour Character(string name, Character kind)
    {
        GameObject go = new GameObject(name);
        CharacterBehaviour character = go.AddComponent<CharacterBehaviour>();
        character.character = kind;
        character.animator = go.AddComponent<Animator>();
        return character;
    }

    /// <summary>
    /// The key is down for exactly one frame and then released, so each tap counts as one separate
    /// press. The 0.3 s wait spaces the notes before the next tap.
    /// </summary>
    static void Tap(KeyCode key)
    {
        EngineHost.SetKey(key, true);
        Frames(1);
        EngineHost.SetKey(key, false);
        Seconds(0.3f);
    }

    [Fact]
    public void EmansTunePlayedBackOnTheFluteOpensTheDoorAndOmanHandsOverTheFluteThenHisArt()
    {
        GameManagerScript gm = InventoryTests.InPlay();
        InventoryTests.MainCamera();
        InventoryTests.ItemPopup(gm);
        Item flute = InventoryTests.NewItem(gm.EffectsObtained, "Flute", Item.ItemCategory.Effects);
        Item art = InventoryTests.NewItem(gm.ArtRewardsObtained, "ArtReward Oman", Item.ItemCategory.Art);

        // global::Character is needed because, inside this class, the bare name Character resolves
        // to the helper method above, not the enum.
        CharacterBehaviour eman = Character("Eman", global::Character.Eman);
        eman.FluteController = eman.gameObject.AddComponent<FluteControl>();
        eman.FluteController.enabled = false;
        eman.notePrefab = new GameObject("Note");
        PersistentScene.Child(eman.notePrefab, "Sprite").AddComponent<SpriteRenderer>();
        // One note sound and one sprite per index 0 to 3. Sprite.Create with a null texture
        // returns null in the stub, so noteSprites holds four nulls.
        for (int i = 0; i < 4; i++)
        {
            eman.puzzleFluteSounds.Add(EnemyAndNpcTests.Sound<AudioTriggerSystem>("Note" + i));
            eman.noteSprites.Add(Sprite.Create(null, new Rect(0, 0, 1, 1), Vector2.zero));
        }
        eman.handClapSound = EnemyAndNpcTests.Sound<AudioTriggerSystem>("Clap");
        GameObject door = new GameObject("Door");
        eman.eventTrigger = eman.gameObject.AddComponent<EventTrigger>();
        // The Hide call is delayed 0.5 s, which is why the door is still active right after the
        // solve and gone after one more second.
        eman.eventTrigger.eventCommands.Add(new MallTrigger { triggerScript = door.AddComponent<ShowAndHide>(), triggerMethod = "Hide", delay = 0.5f });
        // Two frames let the components finish their start-up before PlayPuzzle is called.
        Frames(2);

        // Without the flute Eman's tune (up, right, down, right) is heard but cannot be played back.
        eman.PlayPuzzle();
        Assert.True(eman.puzzleFluteSounds[0].targetSource.isPlaying);
        // F stays held through every arrow tap below until the tune is complete, so each arrow is
        // pressed while F is down.
        EngineHost.SetKey(KeyCode.F, true);
        foreach (KeyCode key in new[] { KeyCode.UpArrow, KeyCode.RightArrow, KeyCode.DownArrow, KeyCode.RightArrow })
            Tap(key);
        Assert.False(gm.HasUnlockedEvent(DreamUnlockables.MallEvent.MALL_SOLVE_FLUTE_PUZZLE));

        // With the flute (as a loaded save holds it) a wrong note restarts the count; the whole tune opens the door.
        gm.LoadEffect("Flute");
        // Traced against the tune up, right, down, right: Up and Right match, and the second Up is
        // wrong. Right then follows, then Down. The single Right pressed below completes the tune.
        // That only works if the wrong Up restarted the count and was itself counted as the first
        // note.
        foreach (KeyCode key in new[] { KeyCode.UpArrow, KeyCode.RightArrow, KeyCode.UpArrow, KeyCode.RightArrow, KeyCode.DownArrow })
            Tap(key);
        Assert.False(gm.HasUnlockedEvent(DreamUnlockables.MallEvent.MALL_SOLVE_FLUTE_PUZZLE));
        // The last note is held for one frame and the unlock is asserted with no wait, so solving
        // happens within that frame.
        EngineHost.SetKey(KeyCode.RightArrow, true);
        Frames(1);
        EngineHost.SetKey(KeyCode.RightArrow, false);
        EngineHost.SetKey(KeyCode.F, false);
        Assert.True(gm.HasUnlockedEvent(DreamUnlockables.MallEvent.MALL_SOLVE_FLUTE_PUZZLE));
        Assert.True(eman.animator.GetBool("Clap"));
        Assert.True(eman.handClapSound.targetSource.isPlaying);
        Assert.True(door.activeSelf);
        // One second covers the 0.5 s Hide delay and the end of the Clap pose.
        Seconds(1f);
        Assert.False(door.activeSelf);
        Assert.False(eman.animator.GetBool("Clap"));

        // Oman hands the flute over after his 8 s animation; its achievement reaches SteamManager,
        // whose licence check quits. Talking again after that gives his art.
        CharacterBehaviour oman = Character("Oman", global::Character.Oman);
        oman.fluteItem = flute;
        oman.ArtRewardItem = art;
        // This child stands for the art Oman holds; it must be hidden once the art is handed over.
        GameObject held = PersistentScene.Child(oman.gameObject, "ArtOman");
        Frames(1);
        oman.Interaction();
        Assert.True(oman.animator.GetBool("Flute"));
        Seconds(1.1f);
        Assert.False(oman.animator.GetBool("Flute"));
        oman.Interaction();
        Seconds(6.5f);
        Assert.False(gm.HasUnlockedEvent(DreamUnlockables.MallEvent.MALL_GET_FLUTE));
        Seconds(0.5f);
        Assert.True(gm.HasUnlockedEvent(DreamUnlockables.MallEvent.MALL_GET_FLUTE));
        Assert.True(EngineHost.QuitRequested);
        oman.Interaction();
        Assert.True(gm.HasObtainedCollectible("ArtReward Oman"));
        Assert.False(held.activeSelf);
    }

    [Fact]
    public void MonokoFleesEachTimeSheComesIntoViewAndAfterTheThirdMeetingWaitsAtHerFinalPlace()
    {
        Camera cam = new GameObject("Camera").AddComponent<Camera>();
        Transform player = new GameObject("Player").transform;
        GameObject monoko = new GameObject("Monoko");
        Monoko_Escape escape = monoko.AddComponent<Monoko_Escape>();
        escape.Target = player;
        escape.MyCamera = cam;
        escape.Speed = 10f;
        escape.MyAnimator = monoko.AddComponent<Animator>();
        escape.MyAudioSource = monoko.AddComponent<AudioSource>();
        // 441000 samples at 44100 Hz make each voice clip 10 s long.
        escape.AudioClips = new[] { AudioClip.Create("Voice0", 441000, 1, 44100, false), AudioClip.Create("Voice1", 441000, 1, 44100, false) };
        escape.MySpawnPosition = new SpawnPosition[2];
        for (int i = 0; i < 2; i++)
        {
            escape.MySpawnPosition[i] = new GameObject("Spawn" + i).AddComponent<SpawnPosition>();
            // Two spawn points, at x = 0 and x = 40, with the same pair of directions.
            escape.MySpawnPosition[i].transform.position = new Vector3(40f * i, 0f, 0f);
            escape.MySpawnPosition[i].DirectionA = Vector3.right;
            escape.MySpawnPosition[i].DirectionB = Vector3.left;
        }
        GameObject monokoCam = new GameObject("MonokoCam");
        // Starts inactive so that activeSelf shows when Monoko's camera takes over.
        monokoCam.SetActive(false);
        escape.MonokoCam = monokoCam.AddComponent<CameraBehaviour>();
        escape.MonokoCam.StaticCamera = true;
        escape.FinalPosition = new GameObject("Final").transform;
        escape.FinalPosition.position = new Vector3(100f, 0f, 0f);
        int lastMeet = 0;
        escape.OnLastMeet = new UnityEvent();
        escape.OnLastMeet.AddListener(() => lastMeet++);
        Frames(2);
        // At start she stands at spawn 1 (x = 40) with the second voice clip, and the inputs are
        // free.
        Assert.Equal(new Vector3(40f, 0f, 0f), monoko.transform.position);
        Assert.Equal("Voice1", escape.MyAudioSource.clip.name);
        Assert.False(InputManager.DeactiveInputs);

        // The player (right of her) and the camera come to her spot: the Monoko camera looks at her, then she runs left.
        void LookAt(float x)
        {
            // The camera sits 10 units back at x and the player 3 units to its right. Two frames
            // give the components time to notice the new view.
            cam.transform.position = new Vector3(x, 0f, -10f);
            player.position = new Vector3(x + 3f, 0f, 0f);
            Frames(2);
        }
        LookAt(40f);
        Assert.True(monokoCam.activeSelf);
        Assert.True(InputManager.DeactiveInputs);
        Assert.Same(escape.MySpawnPosition[1].transform, escape.MonokoCam.MyTarget);
        // 1.2 s after she is seen she is running and has left x = 40 towards smaller x.
        Seconds(1.2f);
        Assert.True(escape.MyAnimator.GetBool("Run"));
        Assert.True(monoko.transform.position.x < 39f);
        // Out of view she is put at the other spawn point; the inputs come back 1.5 s later.
        Seconds(1.5f);
        Assert.False(monokoCam.activeSelf);
        Assert.Equal(Vector3.zero, monoko.transform.position);
        Assert.True(InputManager.DeactiveInputs);
        Seconds(1.6f);
        Assert.False(InputManager.DeactiveInputs);

        // The meetings alternate spawn points: the second at x = 0 sends her back to 40 without
        // OnLastMeet. The third, at 40, sends her to FinalPosition, raises OnLastMeet once and
        // leaves the inputs free.
        LookAt(0f);
        Seconds(4.5f);
        Assert.Equal(new Vector3(40f, 0f, 0f), monoko.transform.position);
        Assert.Equal(0, lastMeet);
        LookAt(40f);
        Seconds(4.5f);
        Assert.Equal(escape.FinalPosition.position, monoko.transform.position);
        Assert.Equal(1, lastMeet);
        Assert.False(InputManager.DeactiveInputs);
        // Looking at her final place no longer switches her camera on.
        LookAt(100f);
        Assert.False(monokoCam.activeSelf);
    }

    [Fact]
    public void PainblobIsPushedByThePlayerFacingItFallsAtItsMarkAndComesBackGrowingAtItsStart()
    {
        // Layout along x: player at 4, Painblob at 1, its fall mark at -1, all on a ground block.
        PlayerBehaviour player = PlayerMovementTests.Player(new Vector3(4f, 1.1f, 0f));
        player.gameObject.AddComponent<UboaMaskController>();
        PlayerMovementTests.Block(0f, 0f, 40f).tag = "Ground";
        GameManagerScript gm = GameManagerScript.Instant;
        gm.MainMenuPannel.SetActive(false);

        GameObject blobObj = new GameObject("Painblob");
        blobObj.layer = 9;
        blobObj.transform.position = new Vector3(1f, 1f, 0f);
        blobObj.AddComponent<Animator>();
        blobObj.AddComponent<Rigidbody>().useGravity = false;
        SphereCollider ball = blobObj.AddComponent<SphereCollider>();
        ball.isTrigger = true;
        ball.radius = 1.1f;
        Painblob blob = blobObj.AddComponent<Painblob>();
        // A linear curve from 0 to 1. With AppearSpeed 2 the test expects full scale within 0.6 s
        // of re-enabling.
        blob.AppearCurve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f));
        blob.AppearSpeed = 2f;
        string[] names = { "sfx_painblob3", "sfx_painblob1", "sfx_PainBlobrollingLOOP", "sfx_EyeballDrop" };
        // Each AudioSource gets its own GameObject and a 10 s clip, both carrying the name that
        // IsPlayingSound is later asked about.
        blob.MyAudios = System.Array.ConvertAll(names, n =>
        {
            AudioSource source = new GameObject(n).AddComponent<AudioSource>();
            source.clip = AudioClip.Create(n, 441000, 1, 44100, false);
            return source;
        });
        GameObject mark = new GameObject("FallMark");
        mark.layer = 9;
        mark.transform.position = new Vector3(-1f, 1f, 0f);
        BoxCollider markBox = mark.AddComponent<BoxCollider>();
        markBox.isTrigger = true;
        markBox.size = Vector3.one;
        PainblobTrigger trigger = mark.AddComponent<PainblobTrigger>();
        trigger.MyPainblob = blob;
        trigger.TriggerName = "Painblob";
        Seconds(1f);
        // It appears growing, and rolling on the ground starts its loop.
        Assert.Equal(Vector3.one, blobObj.transform.localScale);
        Assert.True(blob.IsPlayingSound("sfx_PainBlobrollingLOOP"));

        // A trigger box placed on the blob for two frames makes it play sfx_painblob1 and show
        // HitFace. The box is then destroyed so it cannot interfere with the push.
        GameObject knife = new GameObject("Knife");
        knife.transform.position = new Vector3(1f, 1f, 0f);
        knife.AddComponent<BoxCollider>().isTrigger = true;
        Frames(2);
        Assert.True(blob.IsPlayingSound("sfx_painblob1"));
        Assert.True(blobObj.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("HitFace"));
        Object.Destroy(knife);

        // Walking left into it, facing it: the push takes the controls, walks the player on and breaks the window.
        EngineHost.SetAxis("KeyboardHorizontal", -1f);
        int frames = 0;
        while (!PlayerInput.Instance.ForceInput && frames++ < 120)
            Frames(1);
        EngineHost.SetAxis("KeyboardHorizontal", 0f);
        Animator pusher = player.Anim;
        Assert.True(pusher.GetBool("Push"));
        Assert.True(InputManager.DeactiveInputs);
        // While the push lasts the player is walked on with a fixed input of -0.3, which is
        // leftwards towards the mark.
        Assert.Equal(-0.3f, PlayerInput.Instance.forcedInput);
        Assert.True(gm.HasUnlockedEvent(DreamUnlockables.SchoolEvent.SCHOOL_BREAK_WINDOW));
        Assert.True(blobObj.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("PushingFace"));
        Seconds(0.5f);
        Assert.True(blob.IsPlayingSound("sfx_painblob3"));
        // Half a second into the push the blob has left x = 1.
        Assert.True(blobObj.transform.position.x < 0.9f);

        // At its mark it falls and lets the player go; the cloth scene holds them, and once the blob is put away
        // the inputs come back a second later. Enabled again, it grows back at its start.
        Seconds(1.5f);
        Assert.True(blobObj.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("FallingFace"));
        Assert.False(PlayerInput.Instance.ForceInput);
        Assert.False(pusher.GetBool("Push"));
        // SetClothActive locks the inputs. Deactivating the blob starts the release, and the
        // inputs are free again within 1.1 s.
        blob.SetClothActive();
        Assert.True(InputManager.DeactiveInputs);
        blobObj.SetActive(false);
        Seconds(1.1f);
        Assert.False(InputManager.DeactiveInputs);
        // Re-enabled, it is back at its start position with zero scale and grows to full size.
        blobObj.SetActive(true);
        Assert.Equal(new Vector3(1f, 1f, 0f), blobObj.transform.position);
        Assert.Equal(Vector3.zero, blobObj.transform.localScale);
        Seconds(0.6f);
        Assert.Equal(Vector3.one, blobObj.transform.localScale);
    }

    [Fact]
    public void TheLongEyePatrolsBetweenItsPointsThenCrawlsAtThePlayerAndLeapsWhereTheyStood()
    {
        GameObject target = new GameObject("Player");
        target.transform.position = new Vector3(30f, 0f, 0f);
        GameObject eyeObj = new GameObject("LongEye");
        // The object stays inactive while the eye is configured and is switched on only once its
        // fields are set.
        eyeObj.SetActive(false);
        eyeObj.AddComponent<Rigidbody>().useGravity = false;
        Animator anim = eyeObj.AddComponent<Animator>();
        // Crawl is a looping 1 s state and PreJump lasts 1 s; the crawl movement is timed against
        // these states.
        anim.AddState("Crawl", 1f, true);
        anim.AddState("PreJump", 1f);
        LongEyeBehaviour eye = eyeObj.AddComponent<LongEyeBehaviour>();
        eye.StartTransform = new GameObject("PatrolStart").transform;
        eye.EndTransform = new GameObject("PatrolEnd").transform;
        eye.EndTransform.position = new Vector3(2f, 0f, 0f);
        // agroDistance and sounds are written by name through the AoOniTests helper.
        AoOniTests.Set(eye, "agroDistance", 5f);
        AoOniTests.Set(eye, "sounds", new[] { new Sound { name = "EyeJump", clip = AudioClip.Create("EyeJump", 44100, 1, 44100, false), volume = 1f, pitch = 1f } });
        eyeObj.SetActive(true);
        AudioSource jumpSound = eyeObj.GetComponent<AudioSource>();
        // Target is never assigned, yet it is the object named Player, and the AudioSource used
        // for the jump exists once the eye is active.
        Assert.Same(target, eye.Target);

        // Out of range it crawls (in the last 40% of each crawl cycle) to its end point, then turns back.
        Seconds(1f);
        // After 1 s it faces +x (90°). It has gone only 0.7 to 0.9 of the 2 units to its end
        // point, because it moves only in part of each crawl cycle.
        Assert.Equal(90f, eyeObj.transform.eulerAngles.y, 1);
        Assert.InRange(eyeObj.transform.position.x, 0.7f, 0.9f);
        Seconds(2.5f);
        // By 3.5 s it has turned to face back (270°), with OutOfRange set.
        Assert.Equal(270f, eyeObj.transform.eulerAngles.y, 1);
        Assert.True(anim.GetBool("OutOfRange"));

        // The player within reach: it runs at them, and near enough it charges up and leaps at where they stood.
        float x = eyeObj.transform.position.x;
        // Four units ahead is inside the agroDistance of 5, so it turns towards the player and
        // runs.
        target.transform.position = new Vector3(x + 4f, 0f, 0f);
        Frames(1);
        Assert.True(anim.GetBool("Run"));
        Assert.Equal(90f, eyeObj.transform.eulerAngles.y, 1);
        int frames = 0;
        while (!anim.GetBool("PreJump") && frames++ < 180)
            Frames(1);
        // It stops to charge up after closing about 2 of the 4 units. The 180-frame cap turns a
        // missing PreJump into a failed assertion.
        Assert.InRange(eyeObj.transform.position.x, x + 2f, x + 2.1f);
        anim.Play("PreJump");
        // The target moves 3 more units after PreJump starts. The leap that follows has an x speed
        // of about 10 and a y speed of 10.
        target.transform.position += new Vector3(3f, 0f, 0f);
        Seconds(0.6f);
        Assert.True(anim.GetBool("Jump"));
        Assert.False(anim.GetBool("PreJump"));
        Assert.True(jumpSound.isPlaying);
        Rigidbody body = eyeObj.GetComponent<Rigidbody>();
        Assert.InRange(body.velocity.x, 9.5f, 10.5f);
        Assert.Equal(10f, body.velocity.y, 2);
    }

    [Fact]
    public void AMoverWalksItsWaypointsTurningAndFiringTheirEventsWhileObjectsSpinAndGrow()
    {
        GameObject spinner = new GameObject("Fan");
        RotateObject rotate = spinner.AddComponent<RotateObject>();
        rotate.rotateY = true;
        // 90° per second around y, with an event at 180°.
        rotate.rotateSpeedY = 90f;
        int halfTurns = 0;
        rotate.yRotationEvents.Add(new RotationEvents { eventAngle = 180f, events = new UnityEvent() });
        rotate.yRotationEvents[0].events.AddListener(() => halfTurns++);

        GameObject balloon = new GameObject("Balloon");
        ScaleObject scale = balloon.AddComponent<ScaleObject>();
        scale.scaleY = true;
        // ScaleBigger only chooses the direction; the balloon keeps scale one until StartScaling
        // is called through the waypoint event.
        scale.ScaleBigger();

        GameObject walker = new GameObject("Walker");
        MoveObject mover = walker.AddComponent<MoveObject>();
        mover.useWaypoints = true;
        mover.moveForward = false;
        mover.onAllAxes = true;
        mover.speed = 4f;
        mover.rotationSpeed = 360f;
        mover.maxWayPointDistance = 0.1f;
        // At speed 4 the first waypoint, 4 units away, is reached at about 1 s. The second is 4
        // units further, so the within-2 event fires at about 1.5 s, and the walk ends at about 2
        // s.
        mover.waypoints = new List<Vector3> { new Vector3(4f, 0f, 0f), new Vector3(4f, 0f, 4f) };
        EventTriggerSystem grow = walker.AddComponent<EventTriggerSystem>();
        // OnCall keeps the command waiting until the waypoint event invokes it.
        grow.eventCommands.Add(new MallTrigger { triggerScript = scale, triggerMethod = "StartScaling", startCondition = EventCondition.OnCall });
        mover.WaypointEvents.Add(new WaypointEvents { WaypointIndex = 1, TriggerOnDistanceToWaypoint = 2f, Events = grow });
        Frames(1);
        mover.Move();

        // The first waypoint reached, it turns towards the next; within 2 of that one its event starts the scaling.
        Seconds(1.1f);
        Assert.Equal(1, mover.CurrentWaypointIndex);
        // Heading from (4,0,0) to (4,0,4) points along +z, which is a y angle near 0.
        Assert.InRange(walker.transform.eulerAngles.y, 0f, 2f);
        Assert.Equal(Vector3.one, balloon.transform.localScale);
        Seconds(0.5f);
        Assert.InRange(balloon.transform.localScale.y, 1.01f, 1.2f);
        Seconds(1f);
        Assert.InRange(Vector3.Distance(new Vector3(4f, 0f, 4f), walker.transform.position), 0f, 0.1f);
        Assert.False(mover.HasWaypointsLeft());
        // Only y is scaled, so x stays at 1.
        Assert.Equal(1f, balloon.transform.localScale.x);

        // The fan's half-turn event fires once per turn; shrinking then stopping holds the scale.
        Assert.Equal(1, halfTurns);
        Seconds(3.5f);
        Assert.Equal(2, halfTurns);
        scale.ScaleSmaller();
        Seconds(0.5f);
        scale.StopScaling();
        // Once StopScaling is called, half a second later the scale has not changed.
        float y = balloon.transform.localScale.y;
        Seconds(0.5f);
        Assert.Equal(y, balloon.transform.localScale.y);
        Assert.InRange(y, 5f, 5.3f);

        // A lamp tilted 30 degrees down, locked on x and z, turns only about y towards a target above and to its right.
        GameObject lamp = new GameObject("Lamp");
        lamp.transform.eulerAngles = new Vector3(30f, 0f, 0f);
        RotateTowards turn = lamp.AddComponent<RotateTowards>();
        turn.LockX = turn.LockZ = true;
        turn.RotationSpeed = 180f;
        Transform target = new GameObject("Target").transform;
        // Seen from the origin the target lies along +x, which is a y angle of 90°. At 180° per
        // second, 2 s is more than enough to get there, while x stays at 30° and z at 0.
        target.position = new Vector3(10f, 5f, 0f);
        turn.Rotate(target);
        Seconds(2f);
        Assert.Equal(30f, lamp.transform.eulerAngles.x, 1);
        Assert.Equal(0f, Mathf.DeltaAngle(0f, lamp.transform.eulerAngles.z), 1);
        Assert.InRange(lamp.transform.eulerAngles.y, 89f, 91f);
    }

    [Fact]
    public void AFastMoveStopsAtItsEndPointAndRaisesItsEndEventOnce()
    {
        MoveObjects platform = new GameObject("Platform").AddComponent<MoveObjects>();
        platform.Begin = Vector3.zero;
        platform.End = new Vector3(3.75f, 0f, 0f);
        int ended = 0;
        platform.EndMovingEvent.AddListener(() => ended++);
        Frames(1);

        // After one second the position must equal End exactly, not nearly, and the end event must
        // have been counted once.
        platform.SimpleMove(3f);
        Seconds(1f);
        Assert.Equal(1, ended);
        Assert.Equal(platform.End, platform.transform.position);
    }
}
