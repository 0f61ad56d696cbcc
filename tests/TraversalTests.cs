/*
 * Drives the platformer's traversal features through the running engine: moving and falling
 * platforms, ledge climbs from three kinds of ledge volume, box pushing, speed and wind zones,
 * doors, and a scripted cutscene walk. Helpers build the shared pieces. Platform attaches parts to
 * a deactivated block, Climber puts the climbing player on a floor with a 2.5 high block, Zone
 * makes trigger volumes, and Press and PressE hold inputs for a few frames. Each test feeds axes
 * and buttons through EngineHost, advances time with Frames or Seconds, and checks positions and
 * flags. Animator states that the controller asset would reach by its own transitions are entered
 * here with anim.Play.
 */
using UnityEngine;
using Xunit;

public class TraversalTests : EngineTest
{
    /// <summary>A solid block carrying a PushPlayer for the player's layer, made inactive first so the
    /// inspector fields of the parts added by <paramref name="setup"/> are in place before their Awake.</summary>
    static GameObject Platform(float x, float topY, System.Action<GameObject> setup)
    {
        GameObject platform = PlayerMovementTests.Block(x, topY, 3f, 0.5f);
        platform.SetActive(false);
        setup(platform);
        // 1 << 8 is 256, a mask with only layer 8 set.
        platform.AddComponent<PushPlayer>().passengerMask = 1 << 8;
        platform.SetActive(true);
        return platform;
    }

    /// <summary>The player (rigidbody without gravity, health) whose model's LedgeClimb hands reach 0.6 ahead,
    /// on a floor with a 2.5 high block from x 5 to 9.</summary>
    static PlayerBehaviour Climber(Vector3 at, out Animator anim, out LedgeClimb hands)
    {
        PlayerBehaviour player = PlayerMovementTests.Player(at);
        // With useGravity off, the engine's physics adds no fall of its own to the player's
        // rigidbody.
        player.gameObject.AddComponent<Rigidbody>().useGravity = false;
        player.gameObject.AddComponent<Health>();
        // The model is taken to be the player's first child and to hold the Animator; LedgeClimb
        // is added to that same object.
        anim = player.transform.GetChild(0).GetComponent<Animator>();
        hands = anim.gameObject.AddComponent<LedgeClimb>();
        // Layer is used as a mask: 1 selects layer 0 alone, and the box test narrows it to 1 << 9
        // for the box body.
        hands.Layer = 1;
        // Both hands share one ray start, 0.6 ahead and 1.8 up; the box test lowers it to 0.3 to
        // reach a box one unit high.
        hands.LeftHandRayStart = hands.RightHandRayStart = new Vector3(0.6f, 1.8f, 0f);
        PlayerMovementTests.Block(0f, 0f, 40f);
        PlayerMovementTests.Block(7f, 2.5f, 4f, 2.5f);
        return player;
    }

    /// <summary>A trigger volume on the Ignore Raycast layer.</summary>
    static GameObject Zone(string name, Vector3 at, Vector3 size)
    {
        GameObject zone = new GameObject(name);
        zone.layer = 2;
        zone.transform.position = at;
        BoxCollider trigger = zone.AddComponent<BoxCollider>();
        // As a trigger, the volume reports enter and stay contacts without blocking the player's
        // movement.
        trigger.isTrigger = true;
        trigger.size = size;
        return zone;
    }

    /// <summary>
    /// The button stays down across two frames and is released without a further frame, so the
    /// release is seen on whatever frame step comes next.
    /// </summary>
    static void Press(string button)
    {
        EngineHost.SetButton(button, true);
        Frames(2);
        EngineHost.SetButton(button, false);
    }

    /// <summary>
    /// The platform runs from waypoint -6 towards 0 at speed 2. In the 2.5 seconds waited it covers
    /// 5 units and reaches x -1, short of the 3 seconds the full trip needs, and the rider must
    /// have moved with it. The player starts 1.1 above the platform top at 1 and is expected to
    /// rest at y 2.
    /// </summary>
    [Fact]
    public void AMovingPlatformCarriesThePlayerWhoThenClimbsALedge()
    {
        PlayerBehaviour player = Climber(new Vector3(-6f, 2.1f, 0f), out Animator anim, out LedgeClimb hands);
        // With LedgeUpAnimatorState on LedgeUP, entering and leaving that state is expected to
        // place the player at the AutoLedge's start and final offsets, as checked below.
        anim.AddBehaviour<LedgeUpAnimatorState>("LedgeUP");
        Platform(-6f, 1f, p =>
        {
            MovingPlatform moving = p.AddComponent<MovingPlatform>();
            moving.Movespeed = 2f;
            foreach (float x in new[] { -6f, 0f })
            {
                GameObject point = new GameObject("Point");
                point.transform.position = new Vector3(x, 0.75f, 0f);
                moving.PlatformPositions.Add(point.transform);
            }
        });
        // The AutoLedge sits on the block's near top corner at (5, 2.5), and its 1 by 1 trigger
        // spans x 4.5 to 5.5.
        AutoLedge ledge = Zone("Ledge", new Vector3(5f, 2.5f, 0f), new Vector3(1f, 1f, 2f)).AddComponent<AutoLedge>();
        ledge.StartPositionOffSetRelativeToThis = new Vector3(-0.5f, -1f, 0f);
        ledge.FinalPosOffSetRelativeToThis = new Vector3(0.8f, 1f, 0f);

        Seconds(2.5f);
        Assert.Equal(-1f, player.transform.position.x, 0);
        Assert.Equal(2f, player.transform.position.y, 1);
        Assert.True(player.MyController.collisions.below);

        // Walking right for 1.5 seconds from x -1 brings the player to the block face at x 5,
        // where the hands find the ledge. LeftHandIK is set, but UseIK stays off until the climb
        // is confirmed.
        EngineHost.SetAxis("KeyboardHorizontal", 1f);
        Seconds(1.5f);
        EngineHost.SetAxis("KeyboardHorizontal", 0f);
        Assert.True(hands.LeftHandIK && !hands.UseIK);
        // Space starts the climb, which must switch on IK and lock movement on both the player and
        // its controller.
        Press("KeyboardSpace");
        Assert.True(hands.UseIK && player.DisableMovements && player.MyController.DisableMovements);

        // The controller asset's part: the "Ledge" trigger enters LedgeUP, whose end returns to locomotion.
        anim.Play("LedgeUP");
        // Entering LedgeUP moves the player to the ledge position plus the start offset: (5, 2.5)
        // + (-0.5, -1) = (4.5, 1.5).
        Assert.Equal(new Vector3(4.5f, 1.5f, 0f), player.transform.position);
        // Leaving it applies the final offset instead: (5, 2.5) + (0.8, 1) = (5.8, 3.5), on the
        // block top, with movement and IK released.
        anim.Play("MovingLocomotion");
        Assert.Equal(new Vector3(5.8f, 3.5f, 0f), player.transform.position);
        Assert.False(player.DisableMovements || hands.UseIK);
        // Two more seconds let the player settle on the block top at 2.5, again standing 1 above
        // the surface.
        Seconds(2f);
        Assert.True(player.MyController.collisions.below);
        Assert.Equal(3.5f, player.transform.position.y, 1);
    }

    /// <summary>
    /// The PushPlayer is switched off by hand once the platform exists, and the test expects it to
    /// be enabled again within two frames of the player standing on it. The player's rigidbody is
    /// kinematic and the platform's has no gravity. Thirty frames later the rider must still be
    /// exactly at (8, 4), one unit above the top at 3, and grounded.
    /// </summary>
    [Fact]
    public void AFallingPlatformStartsPushingOnContactWithoutThrowingItsRider()
    {
        PlayerBehaviour player = PlayerMovementTests.Player(new Vector3(8f, 4f, 0f));
        player.gameObject.AddComponent<Rigidbody>().isKinematic = true;
        GameObject platform = Platform(8f, 3f, p => { p.AddComponent<FallingPlatformer>(); p.AddComponent<Rigidbody>().useGravity = false; });
        PushPlayer push = platform.GetComponent<PushPlayer>();
        push.enabled = false;
        Frames(2);
        Assert.True(push.enabled);
        Frames(30);
        Assert.Equal(new Vector3(8f, 4f, 0f), player.transform.position);
        Assert.True(player.MyController.collisions.below);
    }

    /// <summary>
    /// The LedgeZone volume is 5.6 wide around x 7, so it spans x 4.2 to 9.8 and y 0 to 2.5. That
    /// covers the block from x 5 to 9 and 0.8 of floor in front of it. Walking right for 1.5
    /// seconds from x 2 brings the player into it, against the block face.
    /// </summary>
    [Fact]
    public void ALedgeZoneLiftsThePlayerOntoTheBoxAlongTheClimbsExitTransition()
    {
        PlayerBehaviour player = Climber(new Vector3(2f, 1.1f, 0f), out Animator anim, out LedgeClimb hands);
        // The controller asset's exit transition out of the climb.
        anim.AddTransition("LedgeUP", "MovingLocomotion", 0.5f);
        LedgeZone ledge = Zone("LedgeZone", new Vector3(7f, 1.25f, 0f), new Vector3(5.6f, 2.5f, 2f)).AddComponent<LedgeZone>();
        EngineHost.SetAxis("KeyboardHorizontal", 1f);
        Seconds(1.5f);
        EngineHost.SetAxis("KeyboardHorizontal", 0f);
        Press("KeyboardSpace");
        // Space must set the zone's Climb flag, engage IK, lock movement and set the animator's
        // Ledge bool, all together.
        Assert.True(ledge.Climb && hands.UseIK && player.DisableMovements && anim.GetBool("Ledge"));
        Vector3 start = player.transform.position;

        // The "Ledge" trigger enters LedgeUP; the player moves only while LedgeUP blends back to locomotion.
        anim.Play("LedgeUP");
        Seconds(1f);
        Assert.Equal(start, player.transform.position);
        // Fifteen frames into the blend the player must be partway up: at least 0.5 above the
        // start and not past 3.5.
        Frames(15);
        Assert.InRange(player.transform.position.y, start.y + 0.5f, 3.5f);
        // Seventeen frames later he must sit exactly at (5.4, 3.7), with every climb flag cleared.
        Frames(17);
        Assert.True(player.transform.position == new Vector3(5.4f, 3.7f, 0f));
        Assert.False(ledge.Climb || hands.UseIK || player.DisableMovements);
        // From 3.7 he drops 0.2 to rest at 3.5, one unit above the block top, with falling allowed
        // again and ground below.
        Seconds(1f);
        Assert.True(player.AbleToFall && player.MyController.collisions.below);
        Assert.Equal(3.5f, player.transform.position.y, 1);
    }

    [Fact]
    public void ThePlayerPushesABoxUntilAWallStopsItThenClimbsOntoIt()
    {
        PlayerBehaviour player = Climber(new Vector3(0f, 1.1f, 0f), out Animator anim, out LedgeClimb hands);
        // 1 | 1 << 9 is 513, which selects layers 0 and 9, so the controller collides with the box
        // body on layer 9 as well as with layer 0.
        player.GetComponent<Controller2D>().collisionMask = 1 | 1 << 9;
        hands.Layer = 1 << 9;
        // The box body's default one-unit collider is centred at y 0.5 and reaches y 1, so rays
        // starting 0.3 up meet its side.
        hands.LeftHandRayStart = hands.RightHandRayStart = new Vector3(0.6f, 0.3f, 0f);
        anim.AddBehaviour<LedgeUpAnimatorState>("LedgeUP");
        GameObject boxes = new GameObject("Boxes");
        GameObject body = PersistentScene.Child(boxes, "BoxBody");
        body.layer = 9;
        body.transform.position = new Vector3(2.5f, 0.5f, 0f);
        body.AddComponent<BoxCollider>();
        // The pushable trigger is 1.6 wide around the body and spans x 1.7 to 3.3. The ledge start
        // offset of -0.8 below puts the climb start on its left edge.
        GameObject pushable = Zone("Pushable", body.transform.position, new Vector3(1.6f, 1f, 2f));
        pushable.transform.SetParent(body.transform);
        LedgeZoneImproved ledge = pushable.AddComponent<LedgeZoneImproved>();
        ledge.FinalPosOffSetRelativeToThis = new Vector3(0f, 1.5f, 0f);
        ledge.StartPositionOffSetRelativeToThis = new Vector3(-0.8f, 0f, 0f);
        PushableObject box = pushable.AddComponent<PushableObject>();
        // As a mask, 1 selects layer 0 only.
        box.collisionMask = 1;

        // Walking right from x 0 into the box starts the push. While pushing, the body is
        // reparented to the player and moved to layer 18, and the player slows to 1.2.
        EngineHost.SetAxis("KeyboardHorizontal", 1f);
        Seconds(1f);
        Assert.True(PushableObject.IsPushing && box.isPushing);
        Assert.Same(player.transform, body.transform.parent);
        Assert.Equal(18, body.layer);
        Assert.Equal(1.2f, player.moveSpeed);
        Seconds(2f);
        // The push stops when the box's trigger edge is a unit short of the wall at x 5; the box goes back to its place and layer.
        Assert.Same(boxes.transform, body.transform.parent);
        Assert.Equal(9, body.layer);
        // Worked through: the box centre stops at 3.2, so its trigger edge is at 3.2 + 0.8 = 4.0.
        // Speed must rise back above 1.2 once the push ends.
        Assert.Equal(3.2f, body.transform.position.x, 1);
        Assert.True(player.moveSpeed > 1.2f);
        EngineHost.SetAxis("KeyboardHorizontal", 0f);
        Frames(5);

        // After Space, entering and leaving LedgeUP puts the player at the body's position plus
        // the final offset of (0, 1.5), and the push state is cleared.
        Press("KeyboardSpace");
        Assert.True(ledge.ClimbBox && hands.UseIK && player.DisableMovements);
        anim.Play("LedgeUP");
        anim.Play("MovingLocomotion");
        Assert.True(player.transform.position == body.transform.position + new Vector3(0f, 1.5f, 0f));
        Assert.False(player.DisableMovements || box.isPushing);
    }

    [Fact]
    public void ASpeedZoneSlowsThePlayerAndAWindAreaLiftsHimUnderItsOwnCamera()
    {
        PlayerBehaviour player = Climber(new Vector3(-12f, 1.1f, 0f), out _, out _);
        // The speed zone spans x -10 to -6. Its minimum speed and area multiplier are both set to
        // 1.
        SpeedZone slow = Zone("SpeedZone", new Vector3(-8f, 1f, 0f), new Vector3(4f, 2f, 2f)).AddComponent<SpeedZone>();
        slow.MinSpeed = slow.MinAreaMultiplyer = 1f;
        GameObject mainCam = new GameObject("Main Camera");
        // The wind zone spans x -3 to -1 and y 0 to 8, and its camera child starts inactive.
        GameObject windZone = Zone("Wind", new Vector3(-2f, 4f, 0f), new Vector3(2f, 8f, 2f));
        GameObject windCam = PersistentScene.Child(windZone, "WindCam", false);
        windCam.transform.position = new Vector3(-2f, 4f, -10f);
        WindArea wind = windZone.AddComponent<WindArea>();
        wind.Speed = 8f;
        wind.SpeedOverTime = AnimationCurve.Constant(0f, 1f, 0f);
        wind.MyCam = mainCam;

        EngineHost.SetAxis("KeyboardHorizontal", 1f);
        // slowest starts at 6, the normal speed asserted after the zone. It is lowered only while
        // x is below -6, and it must end between 1 and 1.2.
        float slowest = 6f, top = 0f;
        bool camOn = false;
        // The loop ends once x reaches 2 or after 300 frames. camOn records any frame in which the
        // wind camera is active while jump turning is enabled, and top records the highest y
        // reached.
        for (int i = 0; i < 300 && player.transform.position.x < 2f; i++)
        {
            Frames(1);
            if (player.transform.position.x < -6f)
            {
                slowest = Mathf.Min(slowest, player.moveSpeed);
            }
            top = Mathf.Max(top, player.transform.position.y);
            camOn |= windCam.activeSelf && player.EnableTurnWhileJumping;
        }
        Assert.InRange(slowest, 1f, 1.2f);
        Assert.Equal(6f, player.moveSpeed);
        Assert.True(camOn && top > 3f);
        // A second later the player must be grounded with jump turning off, and the wind camera
        // must be inactive again. The main camera must be left at the wind camera's position.
        Seconds(1f);
        Assert.True(player.MyController.collisions.below && !player.EnableTurnWhileJumping);
        Assert.False(windCam.activeSelf);
        Assert.Equal(windCam.transform.position, mainCam.transform.position);
    }

    static AudioTriggerSystem Sound(GameObject on, string name)
    {
        AudioTriggerSystem sound = on.AddComponent<AudioTriggerSystem>();
        // Each clip is 44100 mono samples at 44100 Hz, which is one second of sound.
        sound.audioFile = AudioClip.Create(name, 44100, 1, 44100, false);
        sound.playInstant = true;
        return sound;
    }

    [Fact]
    public void ThePlayerOpensAndClosesDoorsWithTheInteractKey()
    {
        PlayerBehaviour player = Climber(new Vector3(-8f, 1.1f, 0f), out _, out _);
        GameObject door = new GameObject("Door");
        // The door is built inactive so the handler's fields are filled before its Awake. It
        // starts closed, waits for a running animation to finish before switching, and plays its
        // clips at once.
        door.SetActive(false);
        Animator doorAnim = door.AddComponent<Animator>();
        doorAnim.AddState("Closed", 0.1f);
        doorAnim.AddState("DoorOpen", 0.5f);
        doorAnim.AddState("DoorClose", 0.5f);
        DoorAnimHandler handler = door.AddComponent<DoorAnimHandler>();
        handler.doorAnimator = doorAnim;
        handler.playInstant = handler.butWaitForOtherAnimToFinish = true;
        handler.startState = DoorState.Close;
        handler.openClipName = "DoorOpen";
        handler.closeClipName = "DoorClose";
        handler.DoorOpenSound = Sound(door, "open");
        handler.DoorCloseSound = Sound(door, "close");
        door.SetActive(true);
        // The E-key trigger spans x -5 to -3, so the first press, made at x -8, falls outside it
        // and leaves the door closed.
        Zone("DoorTrigger", new Vector3(-4f, 1f, 0f), new Vector3(2f, 2f, 2f)).AddComponent<TriggerSystem.EventTriggerSystem>().eventCommands.Add(
            new MallTrigger { triggerScript = handler, triggerMethod = "Interact", playerInputCondition = KeyCode.E, eventTrigger = player.gameObject });
        // A sliding door on a layer the player walks into, toggled while he touches it.
        GameObject sliding = new GameObject("SlidingDoor");
        sliding.layer = 10;
        sliding.transform.position = new Vector3(0f, 1f, 0f);
        sliding.AddComponent<BoxCollider>().size = new Vector3(1f, 2f, 2f);
        Animator slidingAnim = sliding.AddComponent<Animator>();
        sliding.AddComponent<Opendoor>();
        Frames(2);

        PressE();
        Assert.Equal(DoorState.Close, handler.CurrentState);
        // Walking at half input for 2.2 seconds brings the player into the trigger, where E opens
        // the door and starts the open sound.
        EngineHost.SetAxis("KeyboardHorizontal", 0.5f);
        Seconds(2.2f);
        EngineHost.SetAxis("KeyboardHorizontal", 0f);
        PressE();
        Assert.Equal(DoorState.Open, handler.CurrentState);
        Assert.True(doorAnim.GetCurrentAnimatorStateInfo(0).IsName("DoorOpen") && handler.DoorOpenSound.IsPlaying);
        // A second press waits for the opening to end before closing.
        PressE();
        Assert.Equal(DoorState.Open, handler.CurrentState);
        // The close waits out the 0.5 second open state, then plays with its sound.
        Seconds(0.5f);
        Assert.True(doorAnim.GetCurrentAnimatorStateInfo(0).IsName("DoorClose") && handler.DoorCloseSound.IsPlaying);
        Assert.Equal(DoorState.Close, handler.CurrentState);

        // Another second of walking right takes the player up against the sliding door at x 0, on
        // layer 10. Each E press while touching it toggles its OpenRight bool.
        EngineHost.SetAxis("KeyboardHorizontal", 1f);
        Seconds(1f);
        EngineHost.SetAxis("KeyboardHorizontal", 0f);
        Assert.InRange(player.transform.position.x, -0.9f, 0.9f);
        PressE();
        Assert.True(slidingAnim.GetBool("OpenRight"));
        PressE();
        Assert.False(slidingAnim.GetBool("OpenRight"));
    }

    static void PressE()
    {
        // Both the E key and the KeyboardE button are driven, so a check made either way sees the
        // press. They stay down for three frames, and one frame passes after the release so the
        // next press starts from a released state.
        EngineHost.SetKey(KeyCode.E, true);
        EngineHost.SetButton("KeyboardE", true);
        Frames(3);
        EngineHost.SetKey(KeyCode.E, false);
        EngineHost.SetButton("KeyboardE", false);
        Frames(1);
    }

    static TriggerSystem.EventTriggerSystem OnCall(GameObject on, MonoBehaviour target, string method)
    {
        TriggerSystem.EventTriggerSystem events = on.AddComponent<TriggerSystem.EventTriggerSystem>();
        // The single command runs only when the trigger system is called, not on contact. This
        // lets components chain, each one's Events calling the next.
        events.eventCommands.Add(new MallTrigger { triggerScript = target, triggerMethod = method, startCondition = EventCondition.OnCall });
        return events;
    }

    /// <summary>
    /// The chain runs walk.Move, then turn.RotateObj on arrival through the cutscene's events, then
    /// done.Hit through the NPC's events; one Hit shows it ran once. Inputs stay deactivated
    /// meanwhile, so the half second of left input does nothing and the player still stops at the
    /// mark at x 4. The NPC lies straight along -z from there, so facing it means a yaw near 180.
    /// </summary>
    [Fact]
    public void ACutsceneWalksThePlayerToAMarkTurnsHimAndHoldsHisInputWhileItsStateRuns()
    {
        PlayerBehaviour player = PlayerMovementTests.Player(new Vector3(0f, 1.1f, 0f));
        PlayerMovementTests.Block(0f, 0f, 40f);
        RoomAndNexusTests.Target done = new GameObject("Done").AddComponent<RoomAndNexusTests.Target>();
        GameObject npc = new GameObject("Npc");
        npc.transform.position = new Vector3(4f, 1f, -3f);
        RotatePlayerTowardsMe turn = npc.AddComponent<RotatePlayerTowardsMe>();
        turn.Events = OnCall(npc, done, "Hit");
        GameObject mark = new GameObject("Mark");
        mark.transform.position = new Vector3(4f, 0f, 0f);
        MovePlayerToPosition walk = new GameObject("Cutscene").AddComponent<MovePlayerToPosition>();
        walk.TargetPosition = mark.transform;
        walk.DistanceOffset = 0.1f;
        walk.MovementSpeed = 10f;
        walk.Events = OnCall(walk.gameObject, turn, "RotateObj");
        // Ten frames let the new components wake and start before the cutscene begins.
        Frames(10);

        walk.Move();
        Assert.True(InputManager.DeactiveInputs);
        EngineHost.SetAxis("KeyboardHorizontal", -1f);
        Seconds(0.5f);
        EngineHost.SetAxis("KeyboardHorizontal", 0f);
        Seconds(3f);
        Assert.Equal(4f, player.transform.position.x, 0);
        Assert.False(InputManager.DeactiveInputs);
        Assert.Equal(1, done.Hits);
        Assert.InRange(player.transform.GetChild(0).eulerAngles.y, 179f, 184f);

        // A state holding StopPlayer keeps the keys from moving the player until it is left.
        CanvasShow.Interaction = false;
        player.Anim.AddBehaviour<StopPlayer>("Talk");
        player.Anim.Play("Talk");
        EngineHost.SetAxis("KeyboardHorizontal", 1f);
        Seconds(0.5f);
        Assert.Equal(4f, player.transform.position.x, 0);
        player.Anim.Play("MovingLocomotion");
        Seconds(0.5f);
        Assert.True(player.transform.position.x > 5f);
    }
}
