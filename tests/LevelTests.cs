/*
 * Exercises level scripts from the mall, the docks, the sewers block world and the pink sea by
 * building each scene's objects by hand, running the engine frame by frame and asserting on
 * positions, animator parameters, unlocked events and the input lock. The small helpers Box,
 * Player3D and Door assemble the recurring pieces. BuildMallEscalator, BuildDocksBoxes and
 * BuildMallDoors are scene builders handed to EngineHost.RegisterScene, so they run when that
 * scene loads rather than when the test calls them. BuildMallDoors passes its objects back through
 * the static warehouse and rooftop fields, and the tests count on the base class resetting the
 * shared engine statics and prefs before each one.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LevelTests : EngineTest
{
    /// <summary>
    /// Creates a named object under parent, places it at a world position and gives it a
    /// BoxCollider of the given size. A trigger box acts as a zone that scripts react to when
    /// something enters it. A solid box gives the player or a puzzle box a body that can overlap
    /// those zones.
    /// </summary>
    static GameObject Box(string name, Vector3 position, Vector3 size, bool trigger, GameObject parent = null)
    {
        GameObject go = PersistentScene.Child(parent, name);
        go.transform.position = position;
        BoxCollider box = go.AddComponent<BoxCollider>();
        box.size = size;
        box.isTrigger = trigger;
        return go;
    }

    /// <summary>
    /// Builds the 3D mall player: tagged Player, with a capsule collider and an Animator on a child
    /// named Madotsuki. It also creates a camera tagged MainCamera, so Camera.main finds it, and
    /// sets that camera as the controller's RelativeCamera. The controller is added after the
    /// collider and the animator child, so both already exist when Unity runs its Awake during
    /// AddComponent.
    /// </summary>
    static CharacterController3D Player3D()
    {
        GameObject player = new GameObject("Player");
        player.tag = "Player";
        player.AddComponent<CapsuleCollider>();
        PersistentScene.Child(player, "Madotsuki").AddComponent<Animator>();
        GameObject camera = new GameObject("Main Camera");
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        CharacterController3D controller = player.AddComponent<CharacterController3D>();
        controller.RelativeCamera = camera.transform;
        return controller;
    }

    /// <summary>
    /// A door is a 2x2x2 trigger centred at x with a Port child at portX. The player's position is
    /// compared against the port to tell going through from merely standing in the doorway.
    /// spawnOffset is where a player arriving at this door is placed relative to it.
    /// </summary>
    static MallDoor Door(string name, float x, float portX, Vector3 spawnOffset)
    {
        MallDoor door = Box(name, new Vector3(x, 0f, 0f), new Vector3(2f, 2f, 2f), true).AddComponent<MallDoor>();
        door.doorAnim = door.gameObject.AddComponent<Animator>();
        door.portTrigger = PersistentScene.Child(door.gameObject, "Port").transform;
        door.portTrigger.position = new Vector3(portX, 0f, 0f);
        door.mallSide = Side.left;
        door.spawnOffset = spawnOffset;
        return door;
    }

    [Fact]
    public void MallDoorsAndElevatorsCarryThePlayerAndTheDirectoryMapShowsTheEscalators()
    {
        GameManagerScript gm = InventoryTests.InPlay();
        CharacterController3D player = Player3D();
        // Unity only raises trigger events when one of the two colliders has a Rigidbody. Making
        // it kinematic keeps physics from moving the player.
        player.gameObject.AddComponent<Rigidbody>().isKinematic = true;
        player.transform.position = new Vector3(0.5f, 0f, 0f);
        // The door's trigger spans x from -1 to 1, so the player at 0.5 is inside it. Both linked
        // doors are expected to open.
        MallDoor door = Door("Door", 0f, -0.5f, Vector3.zero);
        MallDoor other = Door("OtherDoor", 50f, 49f, new Vector3(3f, 0f, 0f));
        door.connectedDoor = other;
        other.connectedDoor = door;
        Frames(2);
        Assert.True(door.doorAnim.GetBool("Open"));
        Assert.True(other.doorAnim.GetBool("Open"));
        // At -0.8 the player is still inside the trigger but has passed the port at -0.5. That
        // counts as going through, so the door closes and the player is carried off.
        player.transform.position = new Vector3(-0.8f, 0f, 0f);
        Frames(2);
        Assert.False(door.doorAnim.GetBool("Open"));
        Seconds(1.1f);
        // The arrival point is OtherDoor's x of 50 plus its spawnOffset x of 3, giving 53. The
        // port at 49 plays no part in where the player lands.
        Assert.Equal(new Vector3(53f, 0f, 0f), player.transform.position);

        // The lift's trigger is centred on the player's new spot at x 53, so the lift counts the
        // player as inside it. The upstairs elevator only needs a port and a rotation.
        MallElevator lift = Box("Elevator", new Vector3(53f, 0f, 0f), new Vector3(2f, 2f, 2f), true).AddComponent<MallElevator>();
        MallElevator upstairs = new GameObject("Elevator2F").AddComponent<MallElevator>();
        upstairs.portPosition = PersistentScene.Child(upstairs.gameObject, "Port").transform;
        upstairs.portPosition.position = new Vector3(53f, 8f, 0f);
        upstairs.rotation = new Vector3(0f, 90f, 0f);
        lift.connectedElevator = upstairs;
        lift.offset = new Vector3(0f, 0f, 1f);
        Frames(2);
        // The player lands on the connected elevator's port (53, 8, 0) plus the calling lift's own
        // offset (0, 0, 1), giving (53, 8, 1). The yaw is taken from the upstairs rotation of 90.
        lift.PortObj();
        Assert.Equal(new Vector3(53f, 8f, 1f), player.transform.position);
        Assert.Equal(90f, player.transform.localEulerAngles.y, 2);

        // The directory: green for an escalator going up, red for one going down; any key closes it after the lockout.
        MallDirectoryInteraction directory = new GameObject("Directory").AddComponent<MallDirectoryInteraction>();
        directory.playerInput = player;
        directory.mallMap = PersistentScene.Child(directory.gameObject, "Map", false);
        directory.mapSound = EnemyAndNpcTests.Sound<AudioTrigger>("MapSound");
        directory.ledGreenSprite = Sprite.Create(null, new Rect(0, 0, 1, 1), Vector2.zero);
        directory.ledRedSprite = Sprite.Create(null, new Rect(0, 0, 1, 1), Vector2.zero);
        foreach (EscalatorVerticalDirection direction in new[] { EscalatorVerticalDirection.UP, EscalatorVerticalDirection.Down })
        {
            // The escalators stay inactive. The directory only reads their directionVertical.
            GameObject escalator = PersistentScene.Child(null, "Escalator", false);
            escalator.AddComponent<Escelator>().directionVertical = direction;
            directory.escalators.Add(escalator.GetComponent<Escelator>());
            // One Led image is added per escalator in the same loop, so escalatorStates[i] shows
            // escalators[i]: index 0 is the up one and index 1 the down one.
            directory.escalatorStates.Add(PersistentScene.Child(directory.mallMap, "Led").AddComponent<Image>());
        }
        directory.ShowMap();
        Assert.True(directory.mallMap.activeSelf);
        Assert.True(CanvasManager.Instance.OtherPopupOpen);
        Assert.Same(directory.ledGreenSprite, directory.escalatorStates[0].sprite);
        Assert.Same(directory.ledRedSprite, directory.escalatorStates[1].sprite);
        // Pressing Space within the first two frames after ShowMap must not close the map.
        EngineHost.SetKey(KeyCode.Space, true);
        Frames(2);
        Assert.True(directory.mallMap.activeSelf);
        EngineHost.SetKey(KeyCode.Space, false);
        // Releasing the key and waiting 0.6 s outlasts the lockout, so the next press is a fresh
        // press that closes the map and clears OtherPopupOpen.
        Seconds(0.6f);
        EngineHost.SetKey(KeyCode.Space, true);
        Frames(1);
        Assert.False(directory.mallMap.activeSelf);
        Assert.False(CanvasManager.Instance.OtherPopupOpen);
    }

    /// <summary>Mall_Main's pieces for one escalator: the 3D player on the ground floor and an up-right escalator with its trigger.</summary>
    static void BuildMallEscalator()
    {
        // The player is created at the origin, inside the Steps trigger, so the escalator picks
        // the player up as soon as the scene starts.
        Player3D();

        GameObject escalatorObject = new GameObject("Escalator");
        Escelator escalator = escalatorObject.AddComponent<Escelator>();
        escalator.directionVertical = EscalatorVerticalDirection.UP;
        escalator.directionHorizontal = EscalatorHorizontalDirection.Right;
        escalator.escalatorAnimator = escalatorObject.AddComponent<Animator>();
        escalator.ledTopUp = PersistentScene.Child(escalatorObject, "LedTopUp").AddComponent<SpriteRenderer>();
        escalator.ledTopDown = PersistentScene.Child(escalatorObject, "LedTopDown").AddComponent<SpriteRenderer>();
        escalator.ledBottomUp = PersistentScene.Child(escalatorObject, "LedBottomUp").AddComponent<SpriteRenderer>();
        escalator.ledBottomDown = PersistentScene.Child(escalatorObject, "LedBottomDown").AddComponent<SpriteRenderer>();
        // The trigger is centred at (1.5, 1.5) with size 4x4, covering x and y from -0.5 to 3.5.
        // That range includes the player's starting point at the origin.
        Box("Steps", new Vector3(1.5f, 1.5f, 0f), new Vector3(4f, 4f, 2f), true, escalatorObject)
            .AddComponent<EscalatorTrigger>().escalator = escalator;
    }

    [Fact]
    public void AnEscalatorCarriesThePlayerFromTheGroundFloorToTheSecondFloor()
    {
        // Registering the builder first means LoadFirstScene runs BuildMallEscalator.
        // CharacterController3D.Instance then refers to the player it built.
        EngineHost.RegisterScene("Mall_Main", BuildMallEscalator);
        EngineHost.LoadFirstScene("Mall_Main");
        CharacterController3D player = CharacterController3D.Instance;
        // Four frames are enough for the trigger to attach escalatorInfo while the player is still
        // on the ground floor.
        Frames(4);
        Assert.Equal(Floor.Ground_Floor, player.Floor);
        Assert.NotNull(player.escalatorInfo);

        // Three seconds (180 frames) finish the ride. escalatorInfo is cleared and the floor
        // becomes the second floor.
        Seconds(3);
        Assert.Null(player.escalatorInfo);
        Assert.Equal(Floor.Second_Floor, player.Floor);
        Vector3 top = player.transform.position;
        // The ride rises about 4 units. x equal to y to three places shows the up-right escalator
        // moves the player by the same amount on each axis.
        Assert.InRange(top.y, 3.9f, 4.3f);
        Assert.Equal(top.x, top.y, 3);
        // Thirty more frames with no change show the player is left standing at the top and does
        // not drift.
        Frames(30);
        Assert.Equal(top, player.transform.position);
    }

    [Fact]
    public void PushingAgainstAnEscalatorLetsItCarryAPlayerWithOnlyItsOwnAnimator()
    {
        InventoryTests.InPlay();
        List<string> exceptions = new List<string>();
        // An exception thrown inside a frame's update is logged, not thrown into the test. The
        // handler collects messages of LogType.Exception so the test can assert there were none.
        Application.LogCallback onLog = (message, stack, type) => { if (type == LogType.Exception) exceptions.Add(message); };
        Application.logMessageReceived += onLog;
        BuildMallEscalator();
        CharacterController3D player = CharacterController3D.Instance;
        Frames(4);
        Assert.NotNull(player.escalatorInfo);
        Vector3 start = player.transform.position;

        // The player pushes left, against the rightward escalator, for 0.5 s (30 frames).
        EngineHost.SetAxis("KeyboardHorizontal", -1f);
        Seconds(0.5f);
        EngineHost.SetAxis("KeyboardHorizontal", 0f);
        // The handler is removed before asserting, so it does not keep collecting on the static
        // event into later tests.
        Application.logMessageReceived -= onLog;
        Assert.Empty(exceptions);
        // Speed stays 0, so the push does not animate walking. The escalator still moves the
        // player +1 on x and +1 on y from the start, so pushing neither stops nor reverses it.
        Assert.Equal(0f, player.anim.GetFloat("Speed"));
        Assert.Equal(start.x + 1f, player.transform.position.x, 3);
        Assert.Equal(start.y + 1f, player.transform.position.y, 3);
    }

    /// <summary>Docks_Main's boxes the docks manager restores on load: the lift (its puzzle, animator, box landing and right collider) and the boxes around it.</summary>
    static DocksManager BuildDocksBoxes()
    {
        DocksManager docks = new GameObject("DocksManager").AddComponent<DocksManager>();
        PuzzleHandler lift = new GameObject("LiftPuzzle").AddComponent<PuzzleHandler>();
        lift.levelManager = docks;
        lift.puzzleAnimator = lift.gameObject.AddComponent<Animator>();
        lift.puzzleBox = PersistentScene.Child(lift.gameObject, "PuzzleBox").transform;
        // The lift treats the puzzle box itself as the box it carries.
        lift.box = lift.puzzleBox;
        lift.targetBoxLandingPosition = PersistentScene.Child(lift.gameObject, "BoxLanding").transform;
        // The falling box is created inactive under the puzzle box.
        lift.boxAnimator = PersistentScene.Child(lift.puzzleBox.gameObject, "FallingBox", false).AddComponent<Animator>();
        docks.LiftHandler = lift;
        docks.LiftAnimator = lift.puzzleAnimator;
        docks.LiftColliderRight = Box("LiftColliderRight", Vector3.zero, Vector3.one, false, lift.gameObject).GetComponent<BoxCollider>();
        // The right collider starts disabled so the test can see the docks manager's restore step
        // enable it.
        docks.LiftColliderRight.enabled = false;
        docks.Box_1 = PersistentScene.Child(null, "Box_1");
        docks.Box_2 = PersistentScene.Child(null, "Box_2");
        docks.Box_3 = PersistentScene.Child(null, "Box_3");
        // LiftBox and the swimming boxes start inactive and Box_1 to Box_3 start active. After
        // reloading, the test checks which of these the manager changed for a solved lift.
        docks.LiftBox = PersistentScene.Child(null, "LiftBox", false);
        docks.SwimmingBox_1 = PersistentScene.Child(null, "SwimmingBox_1", false);
        docks.SwimmingBox_2 = PersistentScene.Child(null, "SwimmingBox_2", false);
        return docks;
    }

    [Fact]
    public void TheBoxAndThePlayerWeighDownTheLeftLiftAndSolvingItIsSavedAsADocksEvent()
    {
        GameManagerScript gm = PersistentScene.Launch();
        Frames(5);
        GameObject player = Box("Player", new Vector3(20f, 0f, 0f), Vector3.one, false);
        player.tag = "Player";
        // The behaviour is disabled so its own update does not run. The lift only needs to find it
        // on the object tagged Player.
        player.AddComponent<PlayerBehaviour>().enabled = false;

        DocksManager docks = new GameObject("DocksManager").AddComponent<DocksManager>();
        PuzzleHandler puzzle = new GameObject("LiftPuzzle").AddComponent<PuzzleHandler>();
        puzzle.levelManager = docks;
        puzzle.puzzleAnimator = puzzle.gameObject.AddComponent<Animator>();
        GameObject boxRoot = PersistentScene.Child(puzzle.gameObject, "PuzzleBox");
        GameObject boxBody = Box("Body", new Vector3(10f, 0f, 0f), Vector3.one, false, boxRoot);
        boxBody.tag = "PuzzleBox";
        puzzle.puzzleBox = boxRoot.transform;
        GameObject platform = PersistentScene.Child(puzzle.gameObject, "LeftPlatform");
        // The left lift's 2x2x2 trigger is centred on its platform at the origin. Both the box
        // body and the player are moved inside it later.
        Lift lift = Box("LiftLeft", Vector3.zero, new Vector3(2f, 2f, 2f), true, platform).AddComponent<Lift>();
        lift.side = Side.left;
        lift.puzzleHandler = puzzle;
        lift.boxPushable = PersistentScene.Child(boxBody, "Pushable", false).AddComponent<PushableObject>();
        puzzle.leftLift = lift;
        Frames(2);
        // Two frames after the docks manager appears, the level's start event is already unlocked.
        Assert.True(gm.HasUnlockedEvent(DreamUnlockables.DocksEvent.DOCKS_START_LEVEL));

        // Moving the box body into the lift's trigger sets lift.box. It also reparents the whole
        // PuzzleBox root under the platform, so the box rides with the lift.
        boxBody.transform.position = Vector3.zero;
        Frames(2);
        Assert.True(lift.box);
        Assert.Same(platform.transform, boxRoot.transform.parent);
        player.transform.position = new Vector3(0.5f, 0f, 0f);
        Frames(2);
        Assert.Same(platform.transform, player.transform.parent);
        // Right after the player steps on, the shared weight is still 0. Within 2.5 s (150 frames)
        // it reaches 1 and the lift stops moving.
        Assert.Equal(0f, puzzle.LiftWeight);
        Seconds(2.5f);
        Assert.Equal(1f, puzzle.LiftWeight);
        Assert.False(puzzle.moving);

        // The lift's arrival stops the adjusting: solved, saved, and the weight stays down.
        puzzle.PauseAdjusting();
        Assert.True(gm.HasUnlockedEvent(DreamUnlockables.DocksEvent.DOCKS_SECOND_BOX));
        Assert.True(docks.IsPuzzleSolved(DockPuzzles.LiftPuzzle));
        // Leaving the trigger unparents the player. Because adjusting was paused, the weight stays
        // at 1.
        player.transform.position = new Vector3(20f, 0f, 0f);
        Seconds(2);
        Assert.Null(player.transform.parent);
        Assert.Equal(1f, puzzle.LiftWeight);

        // Coming back to the docks restores the lift solved and leaves the swimming box where it was.
        DocksManager reloaded = null;
        // The lambda stores the manager the builder returns. The test can then inspect the objects
        // of the reloaded scene, not the ones it built by hand.
        EngineHost.RegisterScene("Docks_Main", () => reloaded = BuildDocksBoxes());
        gm.LoadNewScene("Docks_Main", 0f, 1f);
        Seconds(5);
        Assert.Equal("Docks_Main", gm.CurrentSceneName);
        Assert.True(reloaded.LiftBox.activeSelf);
        Assert.False(reloaded.Box_1.activeSelf);
        // A solved lift puzzle shows the lift box, hides Box_1, turns on the right collider, keeps
        // Box_3 and leaves SwimmingBox_2 hidden.
        Assert.True(reloaded.LiftColliderRight.enabled);
        Assert.True(reloaded.Box_3.activeSelf);
        Assert.False(reloaded.SwimmingBox_2.activeSelf);
    }

    [Fact]
    public void FindingEveryMafurakoRaisesTheGateBlocksAndLowersTheFinalGate()
    {
        GameManagerScript gm = PersistentScene.Launch();
        Frames(5);
        MafurakoManager manager = new GameObject("MafurakoManager").AddComponent<MafurakoManager>();
        // Two mafurako and two gate blocks. Each block gets a MeshRenderer with a Standard
        // material and a FinalBlockEvent in FinalGatePlatforms.
        for (int i = 0; i < 2; i++)
        {
            manager.MafurakoInstances.Add(PersistentScene.Child(manager.gameObject, "Mafurako" + i));
            GameObject block = PersistentScene.Child(manager.gameObject, "GateBlock" + i);
            block.AddComponent<MeshRenderer>().material = new Material(Shader.Find("Standard"));
            manager.FinalGatePlatforms.Add(block.AddComponent<FinalBlockEvent>());
        }
        manager.FinalGateDoor = PersistentScene.Child(manager.gameObject, "FinalGateDoor");
        manager.FinalGateCamera = PersistentScene.Child(manager.gameObject, "GateCam").AddComponent<Cinemachine.CinemachineVirtualCamera>();
        manager.PlayerCamera = PersistentScene.Child(manager.gameObject, "PlayerCam").AddComponent<Cinemachine.CinemachineBrain>();
        manager.HideObjects = PersistentScene.Child(manager.gameObject, "HideClose", false).AddComponent<HideCloseObjects>();
        Frames(2);
        // At start only the first mafurako is shown. Each find reveals the next one.
        Assert.True(manager.MafurakoInstances[0].activeSelf);
        Assert.False(manager.MafurakoInstances[1].activeSelf);

        // The first find unlocks its event and locks input at once. Four seconds later block 0 has
        // risen to y 1, the second mafurako is visible, input is back and HideObjects is enabled.
        manager.FoundMafurako();
        Assert.True(gm.HasUnlockedEvent(DreamUnlockables.SewersEvent.SEWERS_BLOCKWORLD_MAFURAKO_1));
        Assert.True(InputManager.DeactiveInputs);
        Seconds(4);
        Assert.True(manager.MafurakoInstances[1].activeSelf);
        Assert.Equal(1f, manager.FinalGatePlatforms[0].transform.position.y, 2);
        Assert.False(InputManager.DeactiveInputs);
        Assert.True(manager.HideObjects.enabled);

        // The second and last find unlocks the second event. Within 8 s the final gate door has
        // sunk to about y -3.5 and input is unlocked again.
        manager.FoundMafurako();
        Assert.True(gm.HasUnlockedEvent(DreamUnlockables.SewersEvent.SEWERS_BLOCKWORLD_MAFURAKO_2));
        Seconds(8);
        Assert.Equal(-3.5f, manager.FinalGateDoor.transform.position.y, 1);
        Assert.False(InputManager.DeactiveInputs);
    }

    /// <summary>
    /// BuildMallDoors runs during a scene load, not from the test, so it hands its entrances back
    /// through these fields. Each load of Mall_Main overwrites them, so after a reload they refer
    /// to the new scene's objects.
    /// </summary>
    static WareHouseEntrance warehouse;
    static RoofTopEntrance rooftop;

    /// <summary>Mall_Main with the 3D player, the chained warehouse door (needs the Warehouse Key) and the rooftop door (needs the Rooftop Key).</summary>
    static void BuildMallDoors()
    {
        // The player starts at x 2 with the default rotation. The test later reads its turn away
        // from the warehouse door.
        CharacterController3D player = Player3D();
        player.transform.position = new Vector3(2f, 0f, 0f);
        warehouse = new GameObject("WareHouseEntrance").AddComponent<WareHouseEntrance>();
        // The required item is a Collectable on an inactive object, holding the inventory's
        // Warehouse Key item looked up by name.
        warehouse.requiredItem = PersistentScene.Child(null, "KeyPickup", false).AddComponent<Collectable>();
        warehouse.requiredItem.ThisItem = GameManagerScript.Instant.GetItemFromName("Warehouse Key");
        warehouse.player = player;
        warehouse.fadeImage = new GameObject("Fade").AddComponent<FadeImageColor>();
        warehouse.fadeImage.targetImage = warehouse.fadeImage.gameObject.AddComponent<Image>();
        warehouse.doorAnimator = warehouse.gameObject.AddComponent<Animator>();
        warehouse.successAudio = EnemyAndNpcTests.Sound<AudioTrigger>("Success");
        warehouse.failAudio = EnemyAndNpcTests.Sound<AudioTrigger>("Fail");
        warehouse.chainSound = EnemyAndNpcTests.Sound<AudioTrigger>("Chain");
        warehouse.chainTrigger = PersistentScene.Child(warehouse.gameObject, "ChainTrigger").AddComponent<EventTrigger>();
        warehouse.doorTrigger = PersistentScene.Child(warehouse.gameObject, "DoorTrigger").AddComponent<EventTrigger>();
        // The door trigger stays off until the chains are broken. OpenChains then swaps it with
        // the chain trigger.
        warehouse.doorTrigger.enabled = false;
        warehouse.triggerZone = warehouse.gameObject.AddComponent<BoxCollider>();
        warehouse.chainPrompt = new GameObject("ChainPrompt").AddComponent<ShowAndHide>();
        warehouse.lockObj = PersistentScene.Child(warehouse.gameObject, "Lock");
        warehouse.chains = PersistentScene.Child(warehouse.gameObject, "Chains");
        warehouse.chainAnimator = warehouse.chains.AddComponent<Animator>();
        warehouse.CinematicMallCamera = new GameObject("CinematicCamera").transform;
        warehouse.WareHouseSpawnPos = new GameObject("WareHouseSpawn").transform;
        // The test later expects the main camera at this spawn point after returning from the
        // warehouse.
        warehouse.WareHouseSpawnPos.position = new Vector3(0f, 3f, -6f);
        rooftop = new GameObject("RoofTopEntrance").AddComponent<RoofTopEntrance>();
        rooftop.requiredItemName = "Rooftop Key";
        rooftop.player = player;
        rooftop.successAudio = EnemyAndNpcTests.Sound<AudioTrigger>("RoofSuccess");
        rooftop.failAudio = EnemyAndNpcTests.Sound<AudioTrigger>("RoofFail");
    }

    [Fact]
    public void TheWarehouseKeyBreaksTheChainsTheWarehouseReturnsToItsDoorAndTheRooftopKeyOpensTheRoof()
    {
        // The visited-mall flag is static and outlives a single test. Clearing it at the start and
        // again at the end keeps this test and the others starting from an unvisited mall.
        CharacterController3D.ClearVisitedMallFlag();
        GameManagerScript gm = InventoryTests.InPlay();
        foreach (string key in new[] { "Warehouse Key", "Rooftop Key" })
        {
            // Both keys are created as collectible items and then collected, so the entrances can
            // find them in the inventory.
            InventoryTests.NewItem(gm.CollectiblesObtained, key, Item.ItemCategory.Collectibles);
            gm.AddCollectible(key);
        }
        EngineHost.RegisterScene("Mall_Main", BuildMallDoors);
        gm.LoadNewScene("Mall_Main", 0f, 1f);
        Seconds(5);
        Assert.Equal("Mall_Main", gm.CurrentSceneName);
        Assert.True(warehouse.chains.activeSelf);

        // OpenChains asks for an item. Picking the Warehouse Key marks it used, sets the chain
        // animator's Unlocked flag and enables the door trigger in place of the chain trigger.
        warehouse.OpenChains();
        EnemyAndNpcTests.Pick(gm, "Warehouse Key");
        Frames(1);
        Assert.True(gm.GetCollectibleUsed("Warehouse Key"));
        Assert.True(warehouse.chainAnimator.GetBool("Unlocked"));
        Assert.True(warehouse.doorTrigger.enabled);
        Assert.False(warehouse.chainTrigger.enabled);

        // Entering unlocks the first-part mall event. Six seconds later the warehouse scene is
        // current.
        warehouse.EnterWareHouse();
        Assert.True(gm.HasUnlockedEvent(DreamUnlockables.MallEvent.MALL_COMPLETE_FIRST_PART));
        Seconds(6);
        Assert.Equal("Mall_WareHouse", gm.CurrentSceneName);

        // Back in the mall: the door is unchained and the camera waits at the warehouse, the player turned away from it.
        gm.LoadNewScene("Mall_Main", 0f, 1f);
        Seconds(6);
        Assert.False(warehouse.chains.activeSelf);
        Assert.Equal(new Vector3(0f, 3f, -6f), Camera.main.transform.position);
        // The player faces yaw 180 after coming back. The camera sits at the warehouse spawn point
        // (0, 3, -6).
        Assert.Equal(180f, warehouse.player.transform.eulerAngles.y, 1);

        // The rooftop entrance follows the same ask-and-pick flow by item name. Using the key
        // unlocks the rooftop event and leads to Mall_RoofTop.
        rooftop.EnterRoofTop();
        EnemyAndNpcTests.Pick(gm, "Rooftop Key");
        Frames(1);
        Assert.True(gm.HasUnlockedEvent(DreamUnlockables.MallEvent.MALL_OPEN_ROOFTOP));
        Assert.True(gm.GetCollectibleUsed("Rooftop Key"));
        Seconds(6);
        Assert.Equal("Mall_RoofTop", gm.CurrentSceneName);
        CharacterController3D.ClearVisitedMallFlag();
    }

    [Fact]
    public void PinkseaRespawnsThePlayerAtItsSavePoint()
    {
        GameManagerScript gm = PersistentScene.Launch();
        Frames(5);
        // The player is a solid box at (4, 1, 0). The save point at (-10, 1, 0) makes a respawn
        // easy to tell from staying in place.
        GameObject player = Box("Player", new Vector3(4f, 1f, 0f), Vector3.one, false);
        player.tag = "Player";
        player.AddComponent<Rigidbody>().isKinematic = true;
        PersistentScene.Child(player, "Model").AddComponent<Animator>();
        Health health = player.AddComponent<Health>();
        health.OnGetAlive = new UnityEngine.Events.UnityEvent();
        health.SavePoint = new GameObject("SavePoint").transform;
        health.SavePoint.position = new Vector3(-10f, 1f, 0f);
        PlayerBehaviour behaviour = player.AddComponent<PlayerBehaviour>();
        behaviour.enabled = false;
        behaviour.MyController = player.AddComponent<Controller2D>();
        // GetChild(0) is the Model child created above, so LedgeClimb sits beside the Animator.
        behaviour.MyledgeClimb = player.transform.GetChild(0).gameObject.AddComponent<LedgeClimb>();
        behaviour.MyledgeClimb.enabled = false;
        GameObject cam = new GameObject("Main Camera");
        cam.tag = "MainCamera";
        cam.AddComponent<Camera>();
        PinkseaManager pinksea = new GameObject("PinkseaManager").AddComponent<PinkseaManager>();
        pinksea.cameraFollow = cam.AddComponent<CameraFollow3D>();
        pinksea.cameraFollow.enabled = false;
        // A single frame with the pink sea manager present unlocks the pink sea start event.
        Frames(1);
        Assert.True(gm.HasUnlockedEvent(DreamUnlockables.DocksEvent.DOCKS_START_PINK_SEA));

        // Dying marks both the manager and Health dead and locks input. After 5 s the player is
        // alive, input is back and the player is at the save point.
        pinksea.PlayerDied(true, true);
        Assert.True(pinksea.PlayerDead);
        Assert.True(health.Dead);
        Assert.True(InputManager.DeactiveInputs);
        Seconds(5);
        Assert.False(health.Dead);
        Assert.False(pinksea.PlayerDead);
        Assert.False(InputManager.DeactiveInputs);
        Assert.Equal(new Vector3(-10f, 1f, 0f), player.transform.position);

        // The saved pose is where the next load of the pink sea puts the player.
        pinksea.SavePlayerPosition(false);
        player.transform.position = Vector3.zero;
        // A fresh manager stands in for the next load of the pink sea. It reuses the camera follow
        // and restores the saved pose on its first frame.
        new GameObject("PinkseaManager").AddComponent<PinkseaManager>().cameraFollow = pinksea.cameraFollow;
        Frames(1);
        Assert.Equal(new Vector3(-10f, 1f, 0f), player.transform.position);
    }

    [Fact]
    public void AFullRightLiftMovesTheSharedWeightFromWhereItStands()
    {
        PuzzleHandler puzzle = new GameObject("LiftPuzzle").AddComponent<PuzzleHandler>();
        puzzle.puzzleAnimator = puzzle.gameObject.AddComponent<Animator>();
        puzzle.puzzleBox = new GameObject("PuzzleBox").transform;
        puzzle.rightLift = new GameObject("LiftRight").AddComponent<Lift>();
        puzzle.rightLift.box = puzzle.rightLift.player = true;
        // WeightLeft of 1 is where the shared weight stands before adjusting. There is no docks
        // manager or player here, only the puzzle and a full right lift.
        puzzle.puzzleAnimator.SetFloat("WeightLeft", 1f);
        Frames(1);

        // What Lift calls when the right side holds the box and the player.
        puzzle.StartAdjustingLifts(Side.right, 0f);
        // From a weight of 1 the full right lift drives it to 0 within 2.5 s (150 frames) and then
        // stops moving.
        Seconds(2.5f);
        Assert.Equal(0f, puzzle.LiftWeight);
        Assert.False(puzzle.moving);
    }
}
