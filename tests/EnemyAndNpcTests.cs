using UnityEngine;
using Xunit;

public class EnemyAndNpcTests : EngineTest
{
    /// <summary>The player as the levels hold it: named Player, tagged Player, Health, a model child, PlayerBehaviour (not stepped here).</summary>
    static PlayerBehaviour Player(Vector3 position)
    {
        GameObject player = new GameObject("Player");
        player.tag = "Player";
        player.transform.position = position;
        player.AddComponent<BoxCollider>();
        player.AddComponent<Health>();
        PersistentScene.Child(player, "Model").AddComponent<Animator>();
        PlayerBehaviour behaviour = player.AddComponent<PlayerBehaviour>();
        behaviour.enabled = false;
        behaviour.Anim = player.transform.GetChild(0).GetComponent<Animator>();
        return behaviour;
    }

    [Fact]
    public void EyesRollToThePlayerLeapAtItAndHurtIt()
    {
        GameObject target = new GameObject("Target");
        target.tag = "Player";
        target.transform.position = new Vector3(6f, 0f, 0f);
        target.AddComponent<BoxCollider>();
        Health health = target.AddComponent<Health>();

        GameObject eye = new GameObject("Eye");
        eye.AddComponent<Rigidbody>().useGravity = false;
        eye.AddComponent<SphereCollider>().isTrigger = true;
        EyesBehaviour eyes = eye.AddComponent<EyesBehaviour>();
        eyes.Target = target;

        Frames(30);
        Assert.InRange(eye.transform.position.x, 0.01f, 4f);
        Assert.Equal(100f, health.health);

        Seconds(1);
        Assert.Equal(90f, health.health);
        Assert.False(health.Dead);
    }

    [Fact]
    public void MonoeLetsThePlayerPassOnceTheUmbrellaStaysOpenForASecond()
    {
        GameManagerScript gm = PersistentScene.Launch();
        Frames(5);
        PlayerBehaviour player = Player(new Vector3(3f, 0f, 0f));
        GameObject umbrella = new GameObject("Umbrella");
        umbrella.SetActive(false);
        GameObject snow = new GameObject("Snow");
        snow.SetActive(false);
        GameObject monoeObject = new GameObject("Monoe");
        BoxCollider block = monoeObject.AddComponent<BoxCollider>();
        Animator monoeAnim = PersistentScene.Child(monoeObject, "Model").AddComponent<Animator>();
        Monoe monoe = monoeObject.AddComponent<Monoe>();
        monoe.CurrentCondition = Monoe.Conditions.Umbrella;
        monoe.PlayerPos = player.transform;
        monoe.Umbrella = umbrella;
        monoe.Snow = snow;

        Seconds(2);
        Assert.True(block.enabled);
        umbrella.SetActive(true);
        Frames(2);
        Assert.False(block.enabled);
        Assert.True(gm.HasUnlockedEvent(DreamUnlockables.SchoolEvent.SCHOOL_MONOE_RAIN));
        Assert.False(player.KeepUmbrellaOpen);

        Seconds(1.1f);
        Assert.True(player.KeepUmbrellaOpen);
        Assert.True(monoeAnim.GetBool("Entry"));
        Assert.Equal(Monoe.Conditions.None, monoe.CurrentCondition);

        // The next time the school loads, the solved Monoe hides itself.
        GameObject again = new GameObject("Monoe");
        again.AddComponent<BoxCollider>();
        PersistentScene.Child(again, "Model").AddComponent<Animator>();
        again.AddComponent<Monoe>().CurrentCondition = Monoe.Conditions.Umbrella;
        Frames(1);
        Assert.False(again.activeSelf);
    }
}
