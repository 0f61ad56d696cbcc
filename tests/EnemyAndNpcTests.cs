/*
 * These tests cover enemies and NPCs: eyes that chase and hurt the player, Monoe blocking the way
 * until the umbrella stays open, and the fisherman and strober trade carried out through the
 * collectibles panel. Static helpers build a level-style player, sound triggers, idling animators
 * and a panel pick; the Sound, Idle and Pick helpers are internal so other test classes can use
 * them. The Monoe and strober tests also create a second instance within the same run to check
 * that the solved state hides it.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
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
        // The component is disabled right after AddComponent, so its per-frame update never runs,
        // while tests can still read and have others set its flags.
        behaviour.enabled = false;
        // The model is the player's only child, so child 0 is that Animator.
        behaviour.Anim = player.transform.GetChild(0).GetComponent<Animator>();
        return behaviour;
    }

    [Fact]
    public void EyesRollToThePlayerLeapAtItAndHurtIt()
    {
        GameObject target = new GameObject("Target");
        target.tag = "Player";
        // The target sits 6 units along x from the eye, which starts at the origin without
        // gravity.
        target.transform.position = new Vector3(6f, 0f, 0f);
        target.AddComponent<BoxCollider>();
        Health health = target.AddComponent<Health>();

        GameObject eye = new GameObject("Eye");
        eye.AddComponent<Rigidbody>().useGravity = false;
        eye.AddComponent<SphereCollider>().isTrigger = true;
        EyesBehaviour eyes = eye.AddComponent<EyesBehaviour>();
        eyes.Target = target;

        // After 30 frames (half a second) the eye has started toward the target but is still short
        // of it at x 4 or less, and health is untouched at 100.
        Frames(30);
        Assert.InRange(eye.transform.position.x, 0.01f, 4f);
        Assert.Equal(100f, health.health);

        // One more second brings the eye into contact. Health drops to 90, one 10-point hit, and
        // the target is not dead.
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

        // After two seconds without the umbrella, Monoe's collider still blocks. Once the umbrella
        // is active, it is disabled within two frames and the school event is unlocked.
        Seconds(2);
        Assert.True(block.enabled);
        umbrella.SetActive(true);
        Frames(2);
        Assert.False(block.enabled);
        Assert.True(gm.HasUnlockedEvent(DreamUnlockables.SchoolEvent.SCHOOL_MONOE_RAIN));
        Assert.False(player.KeepUmbrellaOpen);

        // Only after a further 1.1 s (66 frames) is KeepUmbrellaOpen set, the Entry bool raised
        // and the condition cleared to None.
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
        // The unlocked event stays in the same game manager, so a fresh Monoe with the same
        // condition deactivates itself on its first frame.
        Assert.False(again.activeSelf);
    }

    internal static T Sound<T>(string name) where T : AudioTrigger
    {
        // Each sound gets its own GameObject and AudioSource, and a clip of a tenth of a second
        // named after it.
        GameObject go = new GameObject(name);
        go.AddComponent<AudioSource>();
        T sound = go.AddComponent<T>();
        sound.audioFile = AudioClip.Create(name, 4410, 1, 44100, false);
        return sound;
    }

    internal static Animator Idle(string name, string idleState)
    {
        Animator anim = new GameObject(name).AddComponent<Animator>();
        // The state is added and played at once, so the animator is in its idle state from the
        // first frame.
        anim.AddState(idleState, 1f, true);
        anim.Play(idleState);
        return anim;
    }

    /// <summary>Picks the item the open collectibles selection panel (PersistentScene's) has selected.</summary>
    internal static void Pick(GameManagerScript gm, string expected)
    {
        // The panel must already be open. The two frames let the selection settle before its name
        // is compared, and the click is simulated by invoking the Button's onClick.
        Assert.True(gm.CurrentCollectiblesInventoryPanel.activeSelf);
        Frames(2);
        Assert.Equal(expected, EventSystem.current.currentSelectedGameObject.name);
        EventSystem.current.currentSelectedGameObject.GetComponent<Button>().onClick.Invoke();
    }

    [Fact]
    public void TheFishermanTradesTheBloodBagForTheBabyFishThatFeedsTheStrober()
    {
        PlayerBehaviour player = PlayerMovementTests.Player(new Vector3(0f, 0f, 0f));
        GameManagerScript gm = GameManagerScript.Instant;
        Frames(2);
        gm.MainMenuPannel.SetActive(false);
        CanvasShow popup = InventoryTests.ItemPopup(gm);
        InventoryTests.MainCamera();
        Item bloodBag = InventoryTests.NewItem(gm.CollectiblesObtained, "Blood Bag", Item.ItemCategory.Collectibles);
        Item fish = InventoryTests.NewItem(gm.CollectiblesObtained, "Baby Fish", Item.ItemCategory.Collectibles);
        // Both items are registered, but only the Blood Bag is obtained, so the fisherman's panel
        // offers just that.
        gm.AddCollectible("Blood Bag");

        FishermanController fisher = new GameObject("Fisherman").AddComponent<FishermanController>();
        fisher.animator = Idle("FishermanModel", "FS_idle");
        fisher.bloodWaterAnimator = new GameObject("BloodWater").AddComponent<Animator>();
        fisher.bloodBag = bloodBag;
        fisher.babyFish = fish;
        fisher.playerController = player;
        fisher.smallSplash = new GameObject("Splash");
        fisher.splashPosition = fisher.transform;
        fisher.e_promptShowHide = new GameObject("Prompt").AddComponent<ShowAndHide>();
        fisher.TriggerZone = fisher.gameObject.AddComponent<BoxCollider>();
        fisher.TriggerZone.isTrigger = true;
        fisher.trigger = fisher.gameObject.AddComponent<TriggerSystem.EventTriggerSystem>();
        fisher.fishingSound = Sound<AudioTriggerSystem>("Fishing");
        fisher.catchSound = Sound<AudioTriggerSystem>("Catch");
        fisher.bloodBagSound = Sound<AudioTriggerSystem>("BloodBag");
        Frames(1);
        Assert.True(fisher.TriggerZone.enabled);

        // Picking the bag closes the trigger zone, marks the bag used, grants the fish and
        // deactivates inputs for the scene. After 13 s (780 frames) inputs return and the item
        // popup names the Baby Fish.
        fisher.Interact();
        Pick(gm, "Blood Bag");
        Assert.False(fisher.TriggerZone.enabled);
        Assert.True(gm.GetCollectibleUsed("Blood Bag"));
        Assert.True(gm.HasObtainedCollectible("Baby Fish"));
        Assert.True(InputManager.DeactiveInputs);
        Seconds(13);
        Assert.False(InputManager.DeactiveInputs);
        Assert.Equal("Baby Fish", popup.transform.GetChild(0).Find("Name").GetComponent<Text>().text);
        Seconds(2);
        // Space dismisses the popup. 1.5 s later the blood water is hidden and a clone of the
        // splash object has been spawned.
        EngineHost.SetKey(KeyCode.Space, true);
        Frames(1);
        EngineHost.SetKey(KeyCode.Space, false);
        Seconds(1.5f);
        Assert.False(fisher.bloodWaterAnimator.gameObject.activeSelf);
        Assert.NotNull(GameObject.Find("Splash(Clone)"));

        StroberController strober = new GameObject("Strober").AddComponent<StroberController>();
        strober.animator = Idle("StroberModel", "SO_idle");
        strober.babyFish = fish;
        strober.showAndHide = new GameObject("StroberPrompt").AddComponent<ShowAndHide>();
        strober.instantiateObj = new GameObject("Spawner").AddComponent<InstantiateObject>();
        strober.instantiateObj.goToInstantiate = new GameObject("Reward");
        strober.playerController = player;
        strober.oldItem = new GameObject("OldFish");
        strober.smallSplash = fisher.smallSplash;
        strober.splashPosition = strober.transform;
        strober.interactionCollider = strober.gameObject.AddComponent<BoxCollider>();
        strober.stroberCollider = strober.gameObject.AddComponent<SphereCollider>();
        strober.CollectibleToEnable = PersistentScene.Child(null, "Collectible", false);
        strober.idleSound = Sound<AudioTriggerSystem>("Idle");
        strober.receiveSound = Sound<AudioTriggerSystem>("Receive");
        strober.foodDropWaterSound = Sound<AudioTriggerSystem>("Drop");
        strober.stroberSplashSound = Sound<AudioTriggerSystem>("StroberSplash");
        strober.refuseSound = Sound<AudioTriggerSystem>("Refuse");
        Frames(1);
        // One frame after the strober is created, its idle sound is already playing on its source.
        Assert.True(strober.idleSound.targetSource.isPlaying);

        // Handing over the fish marks it used, unlocks the docks event, enables the collectible
        // and forces player input. The forcing ends within 2.1 s, when the Receive bool is set.
        strober.Interact();
        Pick(gm, "Baby Fish");
        Assert.True(gm.GetCollectibleUsed("Baby Fish"));
        Assert.True(gm.HasUnlockedEvent(DreamUnlockables.DocksEvent.DOCKS_FEED_STROBER_FISH));
        Assert.True(strober.CollectibleToEnable.activeSelf);
        Assert.True(PlayerInput.Instance.ForceInput);
        Seconds(2.1f);
        Assert.False(PlayerInput.Instance.ForceInput);
        Assert.True(strober.animator.GetBool("Receive"));
        Seconds(6);
        Assert.False(InputManager.DeactiveInputs);
        // The strober stays until its splash has spawned the reward, 10.65 s after the hand-over.
        Assert.False(strober == null);
        // The checks run at 2.1 + 6 = 8.1 s, before 10.65 s, and then at 11.1 s, after it. By then
        // the reward clone exists, umbrella jumping is on and the strober is destroyed, which
        // Unity's == operator reports as null.
        Seconds(3);
        Assert.NotNull(GameObject.Find("Reward(Clone)"));
        Assert.True(PlayerBehaviour.PlayerBehaviourInstance.UmbrellaJumpOn);
        Assert.True(strober == null);

        // A later load of the docks finds the strober fed and hides it.
        GameObject again = new GameObject("Strober");
        again.AddComponent<StroberController>();
        Frames(1);
        // With the docks event already unlocked, a new strober deactivates itself on its first
        // frame.
        Assert.False(again.activeSelf);
    }
}
