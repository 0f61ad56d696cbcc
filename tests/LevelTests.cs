using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class LevelTests : EngineTest
{
    static GameObject Box(string name, Vector3 position, Vector3 size, bool trigger, GameObject parent = null)
    {
        GameObject go = PersistentScene.Child(parent, name);
        go.transform.position = position;
        BoxCollider box = go.AddComponent<BoxCollider>();
        box.size = size;
        box.isTrigger = trigger;
        return go;
    }

    /// <summary>Mall_Main's pieces for one escalator: the 3D player on the ground floor and an up-right escalator with its trigger.</summary>
    static void BuildMallEscalator()
    {
        GameObject player = new GameObject("Player");
        player.tag = "Player";
        player.AddComponent<CapsuleCollider>();
        PersistentScene.Child(player, "Madotsuki").AddComponent<Animator>();
        player.AddComponent<CharacterController3D>().RelativeCamera = new GameObject("Main Camera").transform;

        GameObject escalatorObject = new GameObject("Escalator");
        Escelator escalator = escalatorObject.AddComponent<Escelator>();
        escalator.directionVertical = EscalatorVerticalDirection.UP;
        escalator.directionHorizontal = EscalatorHorizontalDirection.Right;
        escalator.escalatorAnimator = escalatorObject.AddComponent<Animator>();
        escalator.ledTopUp = PersistentScene.Child(escalatorObject, "LedTopUp").AddComponent<SpriteRenderer>();
        escalator.ledTopDown = PersistentScene.Child(escalatorObject, "LedTopDown").AddComponent<SpriteRenderer>();
        escalator.ledBottomUp = PersistentScene.Child(escalatorObject, "LedBottomUp").AddComponent<SpriteRenderer>();
        escalator.ledBottomDown = PersistentScene.Child(escalatorObject, "LedBottomDown").AddComponent<SpriteRenderer>();
        Box("Steps", new Vector3(1.5f, 1.5f, 0f), new Vector3(4f, 4f, 2f), true, escalatorObject)
            .AddComponent<EscalatorTrigger>().escalator = escalator;
    }

    [Fact]
    public void AnEscalatorCarriesThePlayerFromTheGroundFloorToTheSecondFloor()
    {
        EngineHost.RegisterScene("Mall_Main", BuildMallEscalator);
        EngineHost.LoadFirstScene("Mall_Main");
        CharacterController3D player = CharacterController3D.Instance;
        Frames(4);
        Assert.Equal(Floor.Ground_Floor, player.Floor);
        Assert.NotNull(player.escalatorInfo);

        Seconds(3);
        Assert.Null(player.escalatorInfo);
        Assert.Equal(Floor.Second_Floor, player.Floor);
        Vector3 top = player.transform.position;
        Assert.InRange(top.y, 3.9f, 4.3f);
        Assert.Equal(top.x, top.y, 3);
        Frames(30);
        Assert.Equal(top, player.transform.position);
    }

    [Fact]
    public void TheBoxAndThePlayerWeighDownTheLeftLiftAndSolvingItIsSavedAsADocksEvent()
    {
        GameManagerScript gm = PersistentScene.Launch();
        Frames(5);
        GameObject player = Box("Player", new Vector3(20f, 0f, 0f), Vector3.one, false);
        player.tag = "Player";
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
        Lift lift = Box("LiftLeft", Vector3.zero, new Vector3(2f, 2f, 2f), true, platform).AddComponent<Lift>();
        lift.side = Side.left;
        lift.puzzleHandler = puzzle;
        lift.boxPushable = PersistentScene.Child(boxBody, "Pushable", false).AddComponent<PushableObject>();
        puzzle.leftLift = lift;
        Frames(2);
        Assert.True(gm.HasUnlockedEvent(DreamUnlockables.DocksEvent.DOCKS_START_LEVEL));

        boxBody.transform.position = Vector3.zero;
        Frames(2);
        Assert.True(lift.box);
        Assert.Same(platform.transform, boxRoot.transform.parent);
        player.transform.position = new Vector3(0.5f, 0f, 0f);
        Frames(2);
        Assert.Same(platform.transform, player.transform.parent);
        Assert.Equal(0f, puzzle.LiftWeight);
        Seconds(2.5f);
        Assert.Equal(1f, puzzle.LiftWeight);
        Assert.False(puzzle.moving);

        // The lift's arrival stops the adjusting: solved, saved, and the weight stays down.
        puzzle.PauseAdjusting();
        Assert.True(gm.HasUnlockedEvent(DreamUnlockables.DocksEvent.DOCKS_SECOND_BOX));
        Assert.True(docks.IsPuzzleSolved(DockPuzzles.LiftPuzzle));
        player.transform.position = new Vector3(20f, 0f, 0f);
        Seconds(2);
        Assert.Null(player.transform.parent);
        Assert.Equal(1f, puzzle.LiftWeight);
    }

    [Fact]
    public void FindingEveryMafurakoRaisesTheGateBlocksAndLowersTheFinalGate()
    {
        GameManagerScript gm = PersistentScene.Launch();
        Frames(5);
        MafurakoManager manager = new GameObject("MafurakoManager").AddComponent<MafurakoManager>();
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
        Assert.True(manager.MafurakoInstances[0].activeSelf);
        Assert.False(manager.MafurakoInstances[1].activeSelf);

        manager.FoundMafurako();
        Assert.True(gm.HasUnlockedEvent(DreamUnlockables.SewersEvent.SEWERS_BLOCKWORLD_MAFURAKO_1));
        Assert.True(InputManager.DeactiveInputs);
        Seconds(4);
        Assert.True(manager.MafurakoInstances[1].activeSelf);
        Assert.Equal(1f, manager.FinalGatePlatforms[0].transform.position.y, 2);
        Assert.False(InputManager.DeactiveInputs);
        Assert.True(manager.HideObjects.enabled);

        manager.FoundMafurako();
        Assert.True(gm.HasUnlockedEvent(DreamUnlockables.SewersEvent.SEWERS_BLOCKWORLD_MAFURAKO_2));
        Seconds(8);
        Assert.Equal(-3.5f, manager.FinalGateDoor.transform.position.y, 1);
        Assert.False(InputManager.DeactiveInputs);
    }
}
