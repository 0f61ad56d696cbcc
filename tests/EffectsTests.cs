using UnityEngine;
using Xunit;

public class EffectsTests : EngineTest
{
    /// <summary>The player standing on the ground, with the effects obtained through GameManagerScript.AddEffect.</summary>
    static PlayerBehaviour Grounded(params string[] effects)
    {
        InputManager.AllowReenablingMovements = InputManager.AllowReactivatingEffects = true;
        InputManager.DisableMovements = InputManager.DeactivateEffects = false;
        PlayerBehaviour player = PlayerMovementTests.Player(new Vector3(0f, 1.1f, 0f), effects);
        PlayerMovementTests.Block(0f, 0f, 40f);
        Frames(10);
        return player;
    }

    static bool Holding(PlayerBehaviour player, string effect, KeyCode key, string button)
    {
        if (button != null) EngineHost.SetButton(button, true); else EngineHost.SetKey(key, true);
        Frames(1);
        bool on = player.Anim.GetBool(effect);
        if (button != null) EngineHost.SetButton(button, false); else EngineHost.SetKey(key, false);
        Frames(1);
        return on;
    }

    [Fact]
    public void EachObtainedEffectIsUsedWithItsKey()
    {
        PlayerBehaviour player = Grounded("Knife", "Umbrella", "Lantern", "Flute");
        FluteControl flute = player.gameObject.AddComponent<FluteControl>();
        Frames(1);
        Assert.True(Holding(player, "Knife", KeyCode.None, "KeyboardF"));
        Assert.True(Holding(player, "Umbrella", KeyCode.None, "KeyboardD"));
        Assert.True(Holding(player, "Lantern", KeyCode.None, "KeyboardS"));

        EngineHost.SetButton("KeyboardR", true);
        Frames(2);
        Assert.True(player.Anim.GetBool("Flute"));
        Assert.True(InputManager.DisableMovements);
        EngineHost.SetButton("KeyboardR", false);
        Frames(1);
        Assert.False(player.Anim.GetBool("Flute"));
        Assert.False(InputManager.DisableMovements);
    }

    [Fact]
    public void EffectsNotObtainedOrDeactivatedDoNothing()
    {
        PlayerBehaviour player = Grounded("Lantern");
        Assert.False(Holding(player, "Knife", KeyCode.None, "KeyboardF"));
        Assert.False(Holding(player, "Umbrella", KeyCode.None, "KeyboardD"));

        InputManager.DeactivateEffects = true;
        Assert.False(Holding(player, "Lantern", KeyCode.None, "KeyboardS"));
        InputManager.DeactivateEffects = false;
        Assert.True(Holding(player, "Lantern", KeyCode.None, "KeyboardS"));
    }

    [Fact]
    public void HamsaShowsThenHidesItsSphere()
    {
        PlayerBehaviour player = Grounded("Hamsa");
        GameObject sphere = PersistentScene.Child(player.gameObject, "HamsaSphere", false);
        ShowAndHide showHide = PersistentScene.Child(player.gameObject, "Sphere").AddComponent<ShowAndHide>();
        showHide.targetObj = sphere;
        HamsterController hamsa = player.gameObject.AddComponent<HamsterController>();
        hamsa.playerAnimator = player.Anim;
        hamsa.hamsterSphere = showHide;
        Frames(1);

        EngineHost.SetButton("KeyboardA", true);
        Frames(1);
        Assert.True(InputManager.DisableMovements);
        EngineHost.SetButton("KeyboardA", false);
        Seconds(0.8f);
        Assert.True(sphere.activeSelf);
        Seconds(1f);
        Assert.False(sphere.activeSelf || InputManager.DisableMovements);
    }
}
