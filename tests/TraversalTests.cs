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
        platform.AddComponent<PushPlayer>().passengerMask = 1 << 8;
        platform.SetActive(true);
        return platform;
    }

    [Fact]
    public void AMovingPlatformCarriesThePlayerWhoThenClimbsALedge()
    {
        PlayerBehaviour player = PlayerMovementTests.Player(new Vector3(-6f, 2.1f, 0f));
        player.gameObject.AddComponent<Rigidbody>().useGravity = false;
        player.gameObject.AddComponent<Health>();
        Animator anim = player.transform.GetChild(0).GetComponent<Animator>();
        anim.AddBehaviour<LedgeUpAnimatorState>("LedgeUP");
        LedgeClimb hands = anim.gameObject.AddComponent<LedgeClimb>();
        hands.Layer = 1;
        hands.LeftHandRayStart = hands.RightHandRayStart = new Vector3(0.6f, 1.8f, 0f);
        PlayerMovementTests.Block(0f, 0f, 40f);
        PlayerMovementTests.Block(7f, 2.5f, 4f, 2.5f);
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
        GameObject zone = new GameObject("Ledge");
        zone.layer = 2;
        zone.transform.position = new Vector3(5f, 2.5f, 0f);
        BoxCollider trigger = zone.AddComponent<BoxCollider>();
        trigger.isTrigger = true;
        trigger.size = new Vector3(1f, 1f, 2f);
        AutoLedge ledge = zone.AddComponent<AutoLedge>();
        ledge.StartPositionOffSetRelativeToThis = new Vector3(-0.5f, -1f, 0f);
        ledge.FinalPosOffSetRelativeToThis = new Vector3(0.8f, 1f, 0f);

        Seconds(2.5f);
        Assert.Equal(-1f, player.transform.position.x, 0);
        Assert.Equal(2f, player.transform.position.y, 1);
        Assert.True(player.MyController.collisions.below);

        EngineHost.SetAxis("KeyboardHorizontal", 1f);
        Seconds(1.5f);
        EngineHost.SetAxis("KeyboardHorizontal", 0f);
        Assert.True(hands.LeftHandIK && !hands.UseIK);
        EngineHost.SetButton("KeyboardSpace", true);
        Frames(2);
        EngineHost.SetButton("KeyboardSpace", false);
        Assert.True(hands.UseIK && player.DisableMovements && player.MyController.DisableMovements);

        // The controller asset's part: the "Ledge" trigger enters LedgeUP, whose end returns to locomotion.
        anim.Play("LedgeUP");
        Assert.Equal(new Vector3(4.5f, 1.5f, 0f), player.transform.position);
        anim.Play("MovingLocomotion");
        Assert.Equal(new Vector3(5.8f, 3.5f, 0f), player.transform.position);
        Assert.False(player.DisableMovements || hands.UseIK);
        Seconds(2f);
        Assert.True(player.MyController.collisions.below);
        Assert.Equal(3.5f, player.transform.position.y, 1);
    }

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
}
