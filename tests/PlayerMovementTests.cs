/*
 * Tests the player controllers by building each scene in code, setting keyboard axes and buttons
 * through EngineHost, advancing frames or seconds, then reading positions and collision flags.
 * Player and Block build the 2D rig and the level geometry, and the puzzle tests reuse Player.
 * Slope adds a tilted box for the slope test. The last test wires the 3D mall controller with its
 * scarf controller instead, then checks that movement follows the camera and that two animator
 * state behaviours switch objects and the animator's update mode.
 */
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;
using Xunit;

public class PlayerMovementTests : EngineTest
{
    /// <summary>PersistentScene with the player rig a dream level holds: "Player" with its box, Controller2D,
    /// PlayerBehaviour and PlayerInput, the model (Animator) as child 0 and the effect Container.</summary>
    internal static PlayerBehaviour Player(Vector3 at, params string[] effects)
    {
        GameManagerScript gm = PersistentScene.Launch();
        // Each effect name gets its own Item in the available item list before AddEffect is called
        // with that name; with no names the player starts with no effects.
        foreach (string effect in effects)
        {
            Item item = ScriptableObject.CreateInstance<Item>();
            item.ItemName = effect;
            gm.EffectsObtained.AvailableItemList.Add(item);
            gm.AddEffect(effect, false);
        }
        GameObject player = new GameObject("Player");
        player.tag = "Player";
        // collisionMask 1 is bit 0 only, the Default layer that Block's colliders stay on; the
        // player itself sits on layer 8, outside that mask.
        player.layer = 8;
        player.transform.position = at;
        // A 1 by 2 box centred on the pivot: standing on a top face at y 0 puts the pivot at y 1,
        // the height the tests assert after landing.
        player.AddComponent<BoxCollider>().size = new Vector3(1f, 2f, 1f);
        player.AddComponent<Controller2D>().collisionMask = 1;
        GameObject model = PersistentScene.Child(player, "Model");
        model.AddComponent<Animator>().Play("MovingLocomotion");
        GameObject container = PersistentScene.Child(player, "Container");
        // The container gets one child for each of these nine names, whether or not the effect was
        // obtained above.
        foreach (string name in new[] { "Knife", "Umbrella", "Temari", "Lantern", "Kokeshi", "Flute", "Hamsa", "Mafura", "Mask" })
        {
            PersistentScene.Child(container, name, false);
        }
        PlayerBehaviour behaviour = player.AddComponent<PlayerBehaviour>();
        behaviour.Container = container.transform;
        player.AddComponent<PlayerInput>();
        return behaviour;
    }

    /// <summary>A solid block (layer Default) with its top face at topY.</summary>
    internal static GameObject Block(float x, float topY, float width, float height = 1f)
    {
        GameObject block = new GameObject("Block");
        // The centre sits half the height below topY, so the top face lands at topY; the depth of
        // 4 covers the z = 0 plane the player moves in.
        block.transform.position = new Vector3(x, topY - height / 2f, 0f);
        block.AddComponent<BoxCollider>().size = new Vector3(width, height, 4f);
        return block;
    }

    [Fact]
    public void TheKeyboardWalksRunsAndJumpsThePlayerWhoLandsOnTheGround()
    {
        PlayerBehaviour player = Player(new Vector3(0f, 3f, 0f));
        Block(0f, 0f, 40f);
        // Sixty frames let the player fall the 2 units from y 3 and settle on the block.
        Frames(60);
        Assert.True(player.MyController.collisions.below);
        Assert.Equal(1f, player.transform.position.y, 1);

        EngineHost.SetAxis("KeyboardHorizontal", 1f);
        Frames(60);
        float run = player.transform.position.x;
        // With the axis held, the test expects 5 to 6.5 units covered in 60 frames.
        Assert.InRange(run, 5f, 6.5f);

        EngineHost.SetButton("KeyboardShift", true);
        Frames(60);
        // With shift held, the next 60 frames cover only 1.8 to 2.4 units, slower than the run
        // before.
        Assert.InRange(player.transform.position.x - run, 1.8f, 2.4f);
        EngineHost.SetButton("KeyboardShift", false);
        EngineHost.SetAxis("KeyboardHorizontal", 0f);

        // Space is held for a single frame, and isJumping must already be true right after it.
        EngineHost.SetButton("KeyboardSpace", true);
        Frames(1);
        EngineHost.SetButton("KeyboardSpace", false);
        Assert.True(player.isJumping);
        float top = 0f;
        // The peak is tracked frame by frame; 60 frames cover the whole arc and the landing, after
        // which isJumping is cleared and the pivot is back at y 1.
        for (int i = 0; i < 60; i++)
        {
            Frames(1);
            top = Mathf.Max(top, player.transform.position.y);
        }
        Assert.InRange(top - 1f, 3.5f, 4.3f);
        Assert.True(player.MyController.collisions.below);
        Assert.False(player.isJumping);
        Assert.Equal(1f, player.transform.position.y, 1);
    }

    [Fact]
    public void TheControllerStopsAtWallsAndCeilingsAndHoldsStillWhileDisabled()
    {
        PlayerBehaviour player = Player(new Vector3(0f, 1.2f, 0f));
        Block(0f, 0f, 40f);
        // A wall 1 wide spanning x 2.5 to 3.5 and y 0 to 5: the 1-wide player stops with its pivot
        // at x 2, as asserted below.
        Block(3f, 5f, 1f, 5f);
        // A ceiling slab from x -4 to -2 with its underside at y 3.5; the standing box, whose top
        // is at 2, has 1.5 units of headroom.
        Block(-3f, 4f, 2f, 0.5f);
        Frames(30);
        Assert.InRange(player.MyController.GroundDistance(), 0.1f, 0.3f);

        EngineHost.SetAxis("KeyboardHorizontal", 1f);
        Frames(60);
        Assert.True(player.MyController.collisions.right);
        Assert.Equal(2f, player.transform.position.x, 1);

        // Running left for 60 frames from x 2 brings the player under the slab, then 20 idle
        // frames let it come to rest before the jump.
        EngineHost.SetAxis("KeyboardHorizontal", -1f);
        Frames(60);
        EngineHost.SetAxis("KeyboardHorizontal", 0f);
        Frames(20);
        EngineHost.SetButton("KeyboardSpace", true);
        bool above = false;
        for (int i = 0; i < 30; i++)
        {
            Frames(1);
            above |= player.MyController.collisions.above;
            // The ceiling at 3.5 caps the pivot near 2.5 for a 2-tall box; the bound 2.75 leaves a
            // margin.
            Assert.True(player.transform.position.y <= 2.75f);
        }
        EngineHost.SetButton("KeyboardSpace", false);
        Assert.True(above);
        Frames(60);
        Assert.Equal(1f, player.transform.position.y, 1);

        float x = player.transform.position.x;
        // While DisableMovements is set, x must stay exactly the same despite the held axis;
        // clearing it lets the next 30 frames move more than 1 unit.
        player.MyController.DisableMovements = true;
        EngineHost.SetAxis("KeyboardHorizontal", 1f);
        Frames(30);
        Assert.Equal(x, player.transform.position.x);
        player.MyController.DisableMovements = false;
        Frames(30);
        Assert.True(player.transform.position.x > x + 1f);
    }

    /// <summary>A slope rising to the right from (footX, 0) at angle degrees, length 8.</summary>
    static void Slope(float footX, float angle)
    {
        GameObject slope = new GameObject("Slope");
        Quaternion rot = Quaternion.Euler(0f, 0f, angle);
        slope.transform.rotation = rot;
        // The centre is offset by the rotated (4, -0.5), so the top-left corner lands exactly on
        // (footX, 0); at 30 degrees the top face runs 8 units up to (footX + 6.93, 4).
        slope.transform.position = new Vector3(footX, 0f, 0f) + rot * new Vector3(4f, -0.5f, 0f);
        slope.AddComponent<BoxCollider>().size = new Vector3(8f, 1f, 4f);
    }

    [Fact]
    public void ThePlayerClimbsAWalkableSlopeAndSlidesDownATooSteepOne()
    {
        PlayerBehaviour player = Player(new Vector3(0f, 1.2f, 0f));
        Block(0f, 0f, 40f);
        Slope(2f, 30f);
        Frames(20);
        EngineHost.SetAxis("KeyboardHorizontal", 1f);
        Frames(45);
        // After 45 frames of walking right the player is expected on the slope; a 30-degree
        // surface has the normal (-sin 30, cos 30), whose x is -0.5.
        Assert.True(player.MyController.collisions.climbingSlope);
        Assert.Equal(30f, player.MyController.collisions.slopeAngle, 0);
        Assert.Equal(-0.5f, player.MyController.collisions.slopeNormal.x, 2);
        Assert.InRange(player.transform.position.y, 1.5f, 4f);

        EngineHost.SetAxis("KeyboardHorizontal", 0f);
        // Lowering maxSlopeAngle below 30 makes the same slope too steep: with no input the test
        // expects the sliding flag within 30 frames and a drop of more than half a unit.
        player.MyController.maxSlopeAngle = 20f;
        float y = player.transform.position.y;
        bool sliding = false;
        for (int i = 0; i < 30; i++)
        {
            Frames(1);
            sliding |= player.MyController.collisions.slidingDownMaxSlope;
        }
        Assert.True(sliding);
        Assert.True(player.transform.position.y < y - 0.5f);
    }

    [Fact]
    public void ThePlayerCrawlsThroughACrawlZone()
    {
        PlayerBehaviour player = Player(new Vector3(0f, 1.1f, 0f));
        BoxCollider crawlBox = player.gameObject.AddComponent<BoxCollider>();
        // The second box is 0.8 tall and centred 0.6 down, spanning -1 to -0.2, so its bottom
        // lines up with the bottom of the 2-tall main box.
        crawlBox.size = new Vector3(1f, 0.8f, 1f);
        crawlBox.center = new Vector3(0f, -0.6f, 0f);
        // Awake runs again once the second box exists; the test later expects the controller's col
        // to be this box while crawling.
        player.GetComponent<Controller2D>().Awake();
        Block(0f, 0f, 40f);
        GameObject zone = new GameObject("CrawlZone");
        // Layer 2 is Unity's built-in Ignore Raycast layer; the trigger covers x 3 to 5 and y 0 to
        // 1, ahead of the player.
        zone.layer = 2;
        zone.transform.position = new Vector3(4f, 0.5f, 0f);
        BoxCollider trigger = zone.AddComponent<BoxCollider>();
        trigger.isTrigger = true;
        trigger.size = new Vector3(2f, 1f, 2f);
        zone.AddComponent<CrawlZone>();
        Frames(10);

        EngineHost.SetAxis("KeyboardHorizontal", 1f);
        bool crawled = false;
        for (int i = 0; i < 50 && !crawled; i++)
        {
            Frames(1);
            crawled = player.IsCrawl;
        }
        Assert.True(crawled);
        Assert.Same(crawlBox, player.MyController.col);
        // The player root has no Animator, so the isCrawl flag is read through Anim from the
        // model's animator.
        Assert.True(player.GetComponent<Animator>() == null && player.Anim.GetBool("isCrawl"));
        // Forty more frames of walking carry the player past the zone, and crawling must end.
        Frames(40);
        Assert.False(player.IsCrawl);
    }

    [Fact]
    public void TheMallControllerWalksAlongItsCamerasView()
    {
        InputTests.Launch();
        GameObject camera = new GameObject("Main Camera");
        // A yaw of 90 points the camera's ground-plane forward along +x and its right along -z;
        // the 30-degree pitch changes neither direction on the ground plane.
        camera.transform.eulerAngles = new Vector3(30f, 90f, 0f);
        GameObject player = new GameObject("Player");
        // The player stays inactive while every field and child is wired, and is activated only
        // once the scarf controller is set up.
        player.SetActive(false);
        player.AddComponent<CapsuleCollider>();
        GameObject model = PersistentScene.Child(player, "Model");
        Animator anim = model.AddComponent<Animator>();
        CharacterController3D controller = player.AddComponent<CharacterController3D>();
        controller.RelativeCamera = camera.transform;
        controller.useRelativeCameraInput = true;
        controller.KobitoObject = PersistentScene.Child(model, "Kokeshi", false);
        controller.FluteObject = PersistentScene.Child(model, "Flute", false);
        // The scarf controller the mall player holds: both models with their effect containers and the whiteout cutscene.
        GameObject scarfModel = PersistentScene.Child(player, "MafuraModel", false);
        foreach (GameObject m in new[] { model, scarfModel })
            PersistentScene.Child(PersistentScene.Child(m, "EffectContainer"), "Hamster");
        GameObject cutscene = PersistentScene.Child(player, "WhiteOutMiniCutscene", false);
        PersistentScene.Child(cutscene, "FadeCircle");
        PersistentScene.Child(cutscene, "FadeFull");
        cutscene.AddComponent<PlayableDirector>().playableAsset = ScriptableObject.CreateInstance<TimelineAsset>();
        Mafurakontroller mafura = player.AddComponent<Mafurakontroller>();
        mafura.NormalMadotsuki = model;
        mafura.MafuraMadotsuki = scarfModel;
        player.SetActive(true);
        Frames(1);

        EngineHost.SetAxis("KeyboardVertical", 1f);
        Seconds(1f);
        // One second of forward input moves the player 2 to 4 units along +x, the camera's
        // forward, and turns it to face that way.
        Assert.InRange(player.transform.position.x, 2f, 4f);
        Assert.Equal(1f, player.transform.forward.x, 2);
        EngineHost.SetAxis("KeyboardVertical", 0f);
        EngineHost.SetAxis("KeyboardHorizontal", 1f);
        Seconds(2f);
        // Right input follows the camera's right, which is -z, and the player turns to face -z.
        Assert.True(player.transform.position.z < -2f);
        Assert.Equal(-1f, player.transform.forward.z, 2);
        EngineHost.SetAxis("KeyboardHorizontal", 0f);

        // The model's kokeshi state holds up the kokeshi, not the flute.
        anim.AddBehaviour<ActivateEffect>("Kokeshi").EffectName = "Kokeshi";
        anim.Play("Kokeshi");
        Frames(1);
        Assert.True(controller.KobitoObject.activeSelf);
        Assert.False(controller.FluteObject.activeSelf);

        // A state that plays on unscaled time hands the animator back in its Normal mode when it is left.
        anim.AddBehaviour<ChangeAnimationUpdateToUnscaleTime>("Wake");
        anim.Play("Wake");
        Assert.Equal(AnimatorUpdateMode.UnscaledTime, anim.updateMode);
        anim.Play("Idle");
        Assert.Equal(AnimatorUpdateMode.Normal, anim.updateMode);
    }
}
