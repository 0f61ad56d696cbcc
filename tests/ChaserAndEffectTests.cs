using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.UI;
using Cinemachine;
using Xunit;

public class ChaserAndEffectTests : EngineTest
{
    /// <summary>Sets a [SerializeField] the inspector would set.</summary>
    static void Inspector(object target, string field, object value)
    {
        // GetField returns null for a missing name, so a misspelt field fails here with a
        // NullReferenceException. Private fields declared on a base class are not found this way.
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
    }

    /// <summary>The dream player (PersistentScene launched) standing still: Start has run, its own Update is off.</summary>
    static PlayerBehaviour StillPlayer(Vector3 at)
    {
        PlayerBehaviour player = PlayerMovementTests.Player(at);
        player.gameObject.AddComponent<Health>();
        player.gameObject.AddComponent<Rigidbody>().isKinematic = true;
        Frames(1);
        // The player is disabled only after one frame, so Start has run but Update no longer moves
        // it.
        player.enabled = false;
        return player;
    }

    static AudioTriggerSystem Sound(string name)
    {
        return EnemyAndNpcTests.Sound<AudioTriggerSystem>(name);
    }

    [Fact]
    public void TheShadowChasesThePlayerSlowerInTheLanternLightThenGrabsAndKills()
    {
        PlayerBehaviour player = StillPlayer(new Vector3(0f, 1f, 0f));
        Health health = player.GetComponent<Health>();
        GameObject shadowObj = new GameObject("Shadow");
        shadowObj.transform.position = new Vector3(8f, 0f, 0f);
        shadowObj.AddComponent<BoxCollider>().size = new Vector3(1f, 2f, 1f);
        shadowObj.AddComponent<Animator>();
        ShadowBehaviour shadow = shadowObj.AddComponent<ShadowBehaviour>();
        shadow.player = player.gameObject;
        shadow.MoveTipe = ShadowBehaviour.MovementTipe.ByPositioning;
        shadow.StartTransform = PersistentScene.Child(null, "PatrolA").transform;
        shadow.EndTransform = PersistentScene.Child(null, "PatrolB").transform;
        // EndTransform is placed at x 30 so the shadow's retreat after the kill can be checked
        // against 29–30.
        shadow.EndTransform.position = new Vector3(30f, 0f, 0f);
        shadow.EyeTransform = PersistentScene.Child(shadowObj, "Eye").transform;
        Inspector(shadow, "agroDistance", 10f);
        Inspector(shadow, "DeadDistance", 1f);
        Frames(1);

        Seconds(1);
        // The player at x 0 is within agroDistance 10, so the shadow chases at once. Going from x
        // 8 to x 6 in one second is 2 units a second.
        Assert.Equal(6f, shadowObj.transform.position.x, 1);
        Assert.True(shadowObj.GetComponent<Animator>().GetBool("Agro"));

        // Lit lantern, the player facing the shadow: it is scared and moves at half speed.
        player.LanternItem.SetActive(true);
        // A yaw of 90 turns the player's forward to +x, towards the shadow.
        player.Anim.transform.rotation = Quaternion.Euler(0f, 90f, 0f);
        Seconds(1);
        Assert.True(shadowObj.GetComponent<Animator>().GetBool("Scared"));
        // The shadow goes from 6 to about 5 in one second, half of the 2 a second.
        Assert.InRange(shadowObj.transform.position.x, 4.9f, 5.1f);

        Seconds(5);
        Assert.True(shadowObj.GetComponent<Animator>().GetBool("Take"));
        Assert.True(player.DisableMovements);
        Assert.False(player.GetComponent<Rigidbody>().isKinematic);
        Assert.True(health.Dead);
        Seconds(2);
        Assert.InRange(shadowObj.transform.position.x, 29f, 30f);
        Assert.False(player.DisableMovements);
        Assert.True(player.GetComponent<Rigidbody>().isKinematic);
    }

    [Fact]
    public void GhostManagersFillTheirRingAndSpiralAndTheSpiralGhostsVanishNearTheCentre()
    {
        GameObject ghost = new GameObject("Ghost");
        ghost.AddComponent<MoveObject>();
        GhostCircleManager circle = new GameObject("Circle").AddComponent<GhostCircleManager>();
        // Awake has already made the (zero) ghosts; the count set after it is filled one a frame.
        circle.ghostPrefab = ghost;
        circle.numberOfGhosts = 3;
        circle.minRange = 5f;
        circle.maxRange = 10f;
        // One ghost is filled per frame, so four frames leave room for all three.
        Frames(4);
        Assert.Equal(3, circle.transform.childCount);
        foreach (Transform g in circle.transform)
        {
            Assert.True(g.gameObject.activeSelf);
            // The height is dropped so only the horizontal distance is checked against minRange
            // and maxRange.
            Vector3 flat = g.position - new Vector3(0f, g.position.y, 0f);
            Assert.InRange(flat.magnitude, 5f, 10f);
        }

        GameObject spiralObj = new GameObject("Spiral");
        // The spiral is kept inactive while it is set up. A component added to an inactive object
        // gets no Awake until activation, so the spiral reads these fields. The circle above is
        // different: its Awake had already run.
        spiralObj.SetActive(false);
        GhostSpiralManager spiral = spiralObj.AddComponent<GhostSpiralManager>();
        spiral.useSystem1 = true;
        spiral.ghostPrefab = ghost;
        spiral.ghostArms = 2;
        spiral.numberOfGhostsPerArm = 2;
        spiral.distance = 40f;
        spiral.towardsSpeed = 20f;
        spiral.secondsBetweenGhosts = 0.1f;
        spiralObj.SetActive(true);
        Frames(2);
        // Two arms of two ghosts make four children, all made at once and shown one at a time.
        Assert.Equal(4, spiralObj.transform.childCount);
        int Active() { int n = 0; foreach (Transform g in spiralObj.transform) if (g.gameObject.activeSelf) n++; return n; }
        Assert.Equal(2, Active());
        Seconds(0.2f);
        // With 0.1 s between ghosts, 0.2 s more lets out the remaining two.
        Assert.Equal(4, Active());
        // Drawn in at 20 a second from 40 away, each is put away once within 30 of the centre.
        Seconds(1);
        Assert.Equal(0, Active());
    }

    [Fact]
    public void OnsenSanTakesThreeSpacedHitsThenStartsItsCutscene()
    {
        GameObject onsen = new GameObject("OnsenSan");
        onsen.AddComponent<SphereCollider>().isTrigger = true;
        Animator anim = onsen.AddComponent<Animator>();
        AudioSource source = onsen.AddComponent<AudioSource>();
        OnsenSan boss = onsen.AddComponent<OnsenSan>();
        boss.TriggerName = "Knife";
        boss.Cutscene = onsen.AddComponent<PlayableDirector>();
        boss.Cutscene.enabled = false;
        // Each clip is 441 samples at 44100 Hz, a hundredth of a second. Only their names are
        // checked.
        boss.HitAudios = new[] { AudioClip.Create("Hit1", 441, 1, 44100, false), AudioClip.Create("Hit2", 441, 1, 44100, false), AudioClip.Create("Hit3", 441, 1, 44100, false) };
        SwitchMaterial Mat(string name)
        {
            SwitchMaterial mat = new GameObject(name).AddComponent<SwitchMaterial>();
            mat.gameObject.AddComponent<MeshRenderer>();
            mat.MyMaterials = new[] { new Material(Shader.Find("Standard")), new Material(Shader.Find("Standard")), new Material(Shader.Find("Standard")), new Material(Shader.Find("Standard")) };
            return mat;
        }
        boss.Mat1 = Mat("Body1");
        boss.Mat2 = Mat("Body2");
        boss.BloodParticle = new GameObject("Blood");
        boss.MyVHSPostEffect = new GameObject("Cam").AddComponent<VHSPostEffect>();
        boss.MyVHSPostEffect.enabled = false;
        boss.MySprite = new GameObject("Flash").AddComponent<SpriteRenderer>();
        boss.MyVirtualCamera = new GameObject("VCam").AddComponent<CinemachineVirtualCamera>();
        CinemachineBasicMultiChannelPerlin noise = boss.MyVirtualCamera.GetCinemachineComponent<CinemachineBasicMultiChannelPerlin>();
        GameObject knife = new GameObject("Knife");
        knife.transform.position = new Vector3(10f, 0f, 0f);
        knife.AddComponent<BoxCollider>().isTrigger = true;
        Frames(2);

        // The knife lies at x 10, outside the boss's trigger. It is put on the boss for two frames
        // so the trigger sees it enter, then taken away, and the wait runs after that.
        void Stab(float wait)
        {
            knife.transform.position = Vector3.zero;
            Frames(2);
            knife.transform.position = new Vector3(10f, 0f, 0f);
            Seconds(wait);
        }
        // Every stab that counts comes about 1.1 s after the one before. The stab that does not
        // count comes 0.2 s after the first.
        Seconds(1.1f);
        Stab(0.2f);
        Assert.Equal("Hit1", source.clip.name);
        Assert.Equal(0f, anim.GetFloat("HitFloat"));
        Assert.True(boss.MyVHSPostEffect.enabled);
        Assert.Equal(1f, noise.m_AmplitudeGain);
        // A second stab within DeleayBetwenHits does not count.
        Stab(1.1f);
        Assert.Equal("Hit1", source.clip.name);
        Assert.False(boss.MyVHSPostEffect.enabled);
        Assert.Equal(0f, noise.m_AmplitudeGain);
        Stab(1.1f);
        Assert.Equal("Hit2", source.clip.name);
        Assert.False(boss.Cutscene.enabled);
        // A short wait is enough, since only the immediate effects of the third hit are checked
        // before the longer wait below.
        Stab(0.1f);
        Assert.Equal("Hit3", source.clip.name);
        Assert.True(boss.Cutscene.enabled);
        // The component goes once the third hit's effect has ended, so the effect is undone.
        Seconds(1.1f);
        // Unity's overloaded == reports a destroyed component as null even while the C# reference
        // still exists. An assert on the raw reference would therefore not see the removal.
        Assert.True(onsen.GetComponent<OnsenSan>() == null);
        Assert.False(boss.MyVHSPostEffect.enabled);
        Assert.Equal(0f, noise.m_AmplitudeGain);
    }

    [Fact]
    public void TheTownspersonTradesItsItemForTheOneItWantsAndStabbingItToDeathReachesTheAchievement()
    {
        // At x 10 the player is outside the NPC's trigger of radius 2. Moving it to x 1 below
        // brings it inside.
        PlayerBehaviour player = StillPlayer(new Vector3(10f, 1f, 0f));
        player.name = "Player";
        GameManagerScript gm = GameManagerScript.Instant;
        gm.MainMenuPannel.SetActive(false);
        InventoryTests.ItemPopup(gm);
        InventoryTests.MainCamera();
        Item coin = InventoryTests.NewItem(gm.CollectiblesObtained, "Coin", Item.ItemCategory.Collectibles);
        Item gift = InventoryTests.NewItem(gm.CollectiblesObtained, "Gift", Item.ItemCategory.Collectibles);
        gm.AddCollectible("Coin");
        Item secret = InventoryTests.NewItem(gm.CollectiblesObtained, "Secret", Item.ItemCategory.Collectibles);

        GameObject npcObj = new GameObject("NPC");
        npcObj.AddComponent<SphereCollider>().radius = 2f;
        npcObj.GetComponent<SphereCollider>().isTrigger = true;
        GameObject body = PersistentScene.Child(npcObj, "Body");
        body.transform.rotation = Quaternion.Euler(0f, 90f, 0f);
        body.AddComponent<BoxCollider>();
        body.AddComponent<Health>();
        Animator anim = body.AddComponent<Animator>();
        NPC npc = npcObj.AddComponent<NPC>();
        npc.RequiredItem = coin;
        npc.ItemToGive = gift;
        npc.PlayerItems = gm.CollectiblesObtained;
        npc.HasActionAfterItemGiven = true;
        npc.SecretItemToGive = secret;
        npc.interactionsNeededAfterItemGiven = 2;
        npc.Destinations = new[] { PersistentScene.Child(null, "Dest").transform };
        npc.Destinations[0].position = new Vector3(-30f, 0f, 0f);
        npc.SpownPositions = new[] { npc.Destinations[0] };
        // With speed 0 the NPC stays where it spawns while Walking, so the player's distance to it
        // is known.
        npc.Speed = 0f;
        npc.PlayerPos = player.transform;
        npc.WantItemIcon = PersistentScene.Child(npcObj, "WantItem", false);
        GameObject prompt = new GameObject("Prompt");
        prompt.AddComponent<LookAtObj>();
        PersistentScene.Child(prompt, "ShowBtmKeyboard", false);
        PersistentScene.Child(prompt, "ShowBtmPS4", false);
        npc.ButtonToShowUp = prompt;
        Frames(2);
        Assert.Equal(NPC.States.Walking, npc.CurrentState);

        player.transform.position = new Vector3(1f, 1f, 0f);
        Frames(2);
        Assert.Equal(NPC.States.Stopping, npc.CurrentState);
        // Unity names an Instantiate copy "(Clone)", so this prompt is a copy of ButtonToShowUp
        // rather than the object itself.
        Assert.True(GameObject.Find("Prompt(Clone)").transform.Find("ShowBtmKeyboard").gameObject.activeSelf);
        // Pressed for one frame that a physics step follows (OnTriggerStay reads the press).
        EngineHost.SetButton("KeyboardE", true);
        EngineHost.Step(0.02f);
        EngineHost.SetButton("KeyboardE", false);
        Frames(4);
        EnemyAndNpcTests.Pick(gm, "Coin");
        Frames(2);
        Assert.Equal(NPC.States.Giving, npc.CurrentState);
        Assert.True(gm.GetCollectibleUsed("Coin"));
        Assert.True(InputManager.DeactiveInputs);
        Seconds(3.6f);
        Assert.True(gm.HasObtainedCollectible("Gift"));
        Assert.True(npc.ItemAlreadyGiven);
        Assert.False(InputManager.DeactiveInputs);
        // The gift leaves the game paused at timeScale 0 until the Space press below.
        Assert.Equal(0f, Time.timeScale);
        Seconds(2);
        EngineHost.SetKey(KeyCode.Space, true);
        Frames(1);
        EngineHost.SetKey(KeyCode.Space, false);
        Seconds(1.5f);
        Assert.Equal(1f, Time.timeScale);

        // Asked again for its special item too soon, it says no, then hands the inputs back.
        EngineHost.SetButton("KeyboardE", true);
        EngineHost.Step(0.02f);
        EngineHost.SetButton("KeyboardE", false);
        Frames(6);
        Assert.Equal(NPC.States.Refusing, npc.CurrentState);
        Assert.True(InputManager.DeactiveInputs);
        Seconds(5.2f);
        Assert.Equal(NPC.States.Stopping, npc.CurrentState);
        Assert.False(InputManager.DeactiveInputs);
        Assert.False(gm.HasObtainedCollectible("Secret"));

        // A knife hit while it stands takes 10 health; the mask kills it, and two seconds later
        // its colliders go off and the kill achievement reaches SteamManager, whose licence check quits.
        npc.KnifeEnter();
        Frames(1);
        Assert.Equal(NPC.States.GetHit, npc.CurrentState);
        Assert.Equal(90f, body.GetComponent<Health>().health);
        npc.MaskEnter();
        Frames(2);
        Assert.True(anim.GetBool("Die"));
        Assert.False(EngineHost.QuitRequested);
        Seconds(2.1f);
        Assert.False(body.GetComponent<BoxCollider>().enabled);
        Assert.True(EngineHost.QuitRequested);
    }

    [Fact]
    public void TheUboaLightSwitchEventUnlocksTheDocksEndingAndCompletingTheLevelQuits()
    {
        EngineHost.RegisterScene("Room", () => new GameObject("Bed"));
        PlayerBehaviour player = StillPlayer(new Vector3(0f, 1f, 0f));
        GameManagerScript gm = GameManagerScript.Instant;
        gm.MainMenuPannel.SetActive(false);
        UboaEventHandler uboa = new GameObject("Uboa").AddComponent<UboaEventHandler>();
        uboa.lightOnGroup = new GameObject("LightOn");
        uboa.lightOffGroup = new GameObject("LightOff");
        uboa.uboaGroup = PersistentScene.Child(null, "UboaGroup", false);
        uboa.lightSwitchTrigger = new GameObject("Switch");
        uboa.jumpscareScreen = PersistentScene.Child(null, "Jumpscare", false);
        uboa.jumpscareSprite = new GameObject("ScareSprite").AddComponent<SpriteRenderer>();
        uboa.backgroundMusicFader = new GameObject("Music").AddComponent<SoundFader>();
        uboa.backgroundMusicFader.soundLeft = uboa.backgroundMusicFader.gameObject.AddComponent<AudioSource>();
        uboa.backgroundMusicFader.soundRight = uboa.backgroundMusicFader.gameObject.AddComponent<AudioSource>();
        foreach (string s in new[] { "jumpscareSound", "lightOnMusic", "lightOffMusic", "pinokoWriting", "uboaLoop", "uboaScare", "heartIntro", "heartLoop", "scream", "switchOn", "switchOff" })
        {
            Inspector(uboa, s, Sound(s));
        }
        // One lights-off switch passes without Uboa, and with a chance of 100 the next switch is
        // certain to bring it.
        uboa.noUboaForTimes = 1;
        uboa.uboaEventChance = 100;
        Frames(1);

        uboa.SwitchLight();
        Assert.True(uboa.lightOffGroup.activeSelf);
        Assert.False(uboa.lightOnGroup.activeSelf);
        Assert.False(uboa.uboaGroup.activeSelf);
        uboa.SwitchLight();
        Assert.True(uboa.uboaGroup.activeSelf);
        Assert.False(uboa.lightSwitchTrigger.activeSelf);
        Assert.True(uboa.uboaLoop.targetSource.isPlaying);
        Assert.True(uboa.heartIntro.targetSource.isPlaying);

        uboa.JumpScare();
        Assert.True(InputManager.DeactiveInputs);
        Assert.Equal(RoomAction.SleepViolent, StartHandler.GetLastAction());
        Assert.True(gm.HasUnlockedEvent(DreamUnlockables.DocksEvent.DOCKS_FINISH_LEVEL));
        Assert.False(EngineHost.QuitRequested);
        Seconds(0.6f);
        Assert.True(EngineHost.QuitRequested);
        // StartHandler keeps the last action in static state, so it is reset here to stop it
        // reaching other tests.
        StartHandler.SetLastAction(RoomAction.Invalid);
    }

    static Yumenikki.PathNode Node(string name, Vector3 at)
    {
        Yumenikki.PathNode node = PersistentScene.Child(null, name).AddComponent<Yumenikki.PathNode>();
        node.transform.position = at;
        node.escalatorSide = EscalatorHorizontalDirection.Invalid;
        node.escalatorDirection = EscalatorVerticalDirection.Invalid;
        return node;
    }

    [Fact]
    public void TokutoSeesThePlayerAndFleesAlongTheWaypointAwayFromThem()
    {
        GameManagerScript gm = InventoryTests.InPlay();
        GameObject playerObj = new GameObject("Player");
        playerObj.tag = "Player";
        // At x -8 the player is 8 from Tokuto, outside detectionRadius 4. At x -3 below it is
        // inside.
        playerObj.transform.position = new Vector3(-8f, 0f, 0f);
        playerObj.AddComponent<CapsuleCollider>();
        playerObj.AddComponent<Rigidbody>().isKinematic = true;
        PersistentScene.Child(playerObj, "Madotsuki").AddComponent<Animator>();
        CharacterController3D player = playerObj.AddComponent<CharacterController3D>();
        player.RelativeCamera = InventoryTests.MainCamera().transform;

        Waypoint route = new GameObject("Route").AddComponent<Waypoint>();
        route.start = Node("Start", new Vector3(1f, 0f, 0f));
        Yumenikki.PathNode mid = Node("Mid", new Vector3(4f, 0f, 2f));
        route.end = Node("End", new Vector3(8f, 0f, 2f));
        route.start.connectedNodes.Add(mid);
        mid.connectedNodes.Add(route.end);
        route.path.pathNodes.Add(mid);
        Tokuto_WaypointManager manager = new GameObject("Waypoints").AddComponent<Tokuto_WaypointManager>();
        manager.player = player;
        manager.waypoints.Add(route);

        GameObject tokutoObj = new GameObject("Tokuto");
        Animator anim = tokutoObj.AddComponent<Animator>();
        TokutoLogic tokuto = tokutoObj.AddComponent<TokutoLogic>();
        tokuto.player = player;
        tokuto.wpManager = manager;
        tokuto.firstTrigger = tokutoObj.AddComponent<BoxCollider>();
        tokuto.bloodPs = tokutoObj.AddComponent<ParticleSystem>();
        tokuto.detectionRadius = 4f;
        tokuto.moveSpeed = 6f;
        tokuto.LiquidRunning = Sound("Liquid");
        tokuto.StepSounds.Add(Sound("Step"));
        Frames(2);
        Assert.Equal(Floor.First_Floor, player.Floor);
        Assert.Equal(0, anim.GetInteger("Tokuto_Anim_State"));

        playerObj.transform.position = new Vector3(-3f, 0f, 0f);
        Frames(2);
        Assert.True(gm.HasUnlockedEvent(DreamUnlockables.MallEvent.MALL_ENCOUNTER_TOKUTO));
        Assert.Equal((int)EnemyAnimation.Run, anim.GetInteger("Tokuto_Anim_State"));
        Assert.True(tokuto.bloodPs.emission.enabled);
        Assert.True(tokuto.LiquidRunning.targetSource.isPlaying);
        Seconds(0.5f);
        Assert.InRange(tokutoObj.transform.position.z, 0.5f, 2f);

        // Start, the nearest point, then the rest of the route, and he rests at its end.
        Seconds(2);
        // The route is 1 to Start, about 3.61 to Mid and 4 to End, about 8.6 in all. At speed 6
        // that takes about 1.4 s, well inside the 2.5 s waited.
        Assert.InRange(Vector3.Distance(route.end.transform.position, tokutoObj.transform.position), 0f, 0.11f);
        Assert.Equal((int)EnemyAnimation.Idle, anim.GetInteger("Tokuto_Anim_State"));
        Assert.False(tokuto.bloodPs.emission.enabled);
        Assert.False(tokuto.LiquidRunning.targetSource.isPlaying);
    }

    [Fact]
    public void MonokoWaitsAtItsStartThenRunsAtThePlayerUntilTheMaskOrDeathStopsIt()
    {
        PlayerBehaviour player = StillPlayer(new Vector3(10f, 1f, 0f));
        GameObject monoko = new GameObject("Monoko");
        Monoko_Chase chase = monoko.AddComponent<Monoko_Chase>();
        chase.StartingPosition = PersistentScene.Child(null, "MonokoStart").transform;
        chase.Target = player.transform;
        chase.MyNavMeshAgent = monoko.AddComponent<UnityEngine.AI.NavMeshAgent>();
        chase.MyAnimator = monoko.AddComponent<Animator>();
        chase.Scream = monoko.AddComponent<AudioSource>();
        // 44100 samples at 44100 Hz make a one second clip.
        chase.Scream.clip = AudioClip.Create("Scream", 44100, 1, 44100, false);
        chase.Voice = monoko.AddComponent<AudioSource>();
        // 441000 samples make a ten second clip, so the voice is still playing when checked.
        chase.Voice.clip = AudioClip.Create("Voice", 441000, 1, 44100, false);
        monoko.transform.position = new Vector3(-5f, 1f, 0f);
        Frames(2);
        Assert.True(chase.Scream.isPlaying);
        // The start point is a fresh object at the origin, and Monoko is moved onto it from (-5,
        // 1, 0) at once.
        Assert.Equal(Vector3.zero, monoko.transform.position);
        Seconds(3);
        Assert.False(chase.MyAnimator.GetBool("Run"));
        Assert.Equal(Vector3.zero, monoko.transform.position);

        Seconds(1);
        // Four seconds is past the 3.2 s wait, while three seconds was not.
        Assert.True(chase.MyAnimator.GetBool("Run"));
        Assert.True(chase.Voice.isPlaying);
        Assert.True(monoko.transform.position.x > 0.5f);

        player.MaskItem.SetActive(true);
        Frames(2);
        Vector3 held = monoko.transform.position;
        Assert.True(chase.MyAnimator.GetBool("Uboa"));
        Assert.False(chase.MyAnimator.GetBool("Run"));
        Assert.True(chase.Scream.loop);
        Seconds(0.5f);
        // While the mask is on, it holds its x to two decimals.
        Assert.Equal(held.x, monoko.transform.position.x, 2);

        // Unmasked but dead: it stands, and once the player lives again it waits the 3.2 s anew.
        player.MaskItem.SetActive(false);
        player.MyHealth.SetDead(true);
        Seconds(1);
        Assert.False(chase.MyAnimator.GetBool("Uboa"));
        Assert.False(chase.MyAnimator.GetBool("Run"));
        player.MyHealth.SetDead(false);
        Seconds(2);
        // Two seconds after revival it is back at its start and still waiting, and it runs 1.5 s
        // later.
        Assert.Equal(Vector3.zero, monoko.transform.position);
        Seconds(1.5f);
        Assert.True(chase.MyAnimator.GetBool("Run"));
    }

    [Fact]
    public void LightAndSoundFadesCrossOverAndTheZoneMixesThemByPosition()
    {
        Light a = new GameObject("LightA").AddComponent<Light>();
        Light b = new GameObject("LightB").AddComponent<Light>();
        a.intensity = 1f;
        b.intensity = 1f;
        GameObject zoneObj = new GameObject("Zone");
        FadeBetweenLights lights = zoneObj.AddComponent<FadeBetweenLights>();
        lights.light_A = a;
        lights.light_B = b;
        lights.light_A_maxIntensity = 1f;
        lights.light_B_maxIntensity = 0.8f;
        lights.startLight = StartLight.Light_A;
        lights.fadeSpeed = 2f;
        Frames(1);
        // Although B's intensity was set to 1, startLight A puts B out on the first frame.
        Assert.Equal(0f, b.intensity);
        lights.StartFadeToLight_B();
        Frames(2);
        Assert.True(lights.IsFading);
        // At fadeSpeed 2 the cross-fade must be over within 0.6 s. B then ends near its own
        // maximum of 0.8, not 1.
        Seconds(0.6f);
        Assert.False(lights.IsFading);
        Assert.Equal(StartLight.Light_B, lights.LastActiveLight);
        Assert.InRange(a.intensity, 0f, 0.05f);
        Assert.InRange(b.intensity, 0.75f, 0.8f);

        FadeBetweenSounds sounds = new GameObject("Sounds").AddComponent<FadeBetweenSounds>();
        // Awake has read the inspector volumes (1 each) before the sources are handed in here.
        sounds.sound_A = sounds.gameObject.AddComponent<AudioSource>();
        sounds.sound_B = sounds.gameObject.AddComponent<AudioSource>();
        GameObject walker = new GameObject("Walker");
        walker.AddComponent<SphereCollider>().radius = 0.1f;
        GameObject soundZone = new GameObject("SoundZone");
        // This is kept inactive for the same reason: the box, both sources and the walker must be
        // in place before this FadeBetweenSounds wakes.
        soundZone.SetActive(false);
        BoxCollider box = soundZone.AddComponent<BoxCollider>();
        box.size = new Vector3(10f, 2f, 2f);
        box.isTrigger = true;
        FadeBetweenSounds zoned = soundZone.AddComponent<FadeBetweenSounds>();
        zoned.sound_A = soundZone.AddComponent<AudioSource>();
        zoned.sound_B = soundZone.AddComponent<AudioSource>();
        zoned.startSound = StartSound.Sound_A;
        zoned.useZoneForFading = true;
        zoned.zone = box;
        zoned.affectedObj = walker;
        soundZone.SetActive(true);
        Frames(1);
        Assert.Equal(0f, zoned.sound_B.volume);
        // The box spans x from -5 to 5, so x 2.5 is three quarters of the way across. That gives
        // sound_A a volume of 0.25 and sound_B 0.75.
        walker.transform.position = new Vector3(2.5f, 0f, 0f);
        Frames(3);
        Assert.Equal(0.25f, zoned.sound_A.volume, 2);
        Assert.Equal(0.75f, zoned.sound_B.volume, 2);
    }

    [Fact]
    public void ImagesMaterialsAndLightsFadeAndFlickerToTheirTargets()
    {
        Image image = new GameObject("Fade").AddComponent<Image>();
        image.color = new Color(0f, 0f, 0f, 0f);
        FadeImageColor fade = image.gameObject.AddComponent<FadeImageColor>();
        fade.targetImage = image;
        fade.targetColor = Color.black;
        fade.duration = 0.5f;
        fade.waitBetweenFade = 0.5f;
        fade.fadeType = FadeType.InOut;
        fade.Fade();
        // The image fades in over 0.5 s and holds for 0.5 s, so it is fully black at one second.
        Seconds(1f);
        Assert.Equal(1f, image.color.a, 2);
        // Fading out takes another 0.5 s, well before the 2.5 s mark.
        Seconds(1.5f);
        Assert.Equal(0f, image.color.a, 2);

        MeshRenderer renderer = new GameObject("Sign").AddComponent<MeshRenderer>();
        renderer.material = new Material(Shader.Find("Standard"));
        renderer.material.SetColor("_Color", Color.white);
        ChangeMaterial change = renderer.gameObject.AddComponent<ChangeMaterial>();
        change.colorChannelName = "_Color";
        change.materialColor = Color.red;
        change.colorFadeSpeed = 2f;
        change.fadeType = FadeType.FadeTo;
        change.fromStart = true;
        Frames(1);
        // fromStart begins the fade on the first frame, and at colorFadeSpeed 2 it has reached the
        // target within 0.6 s.
        Seconds(0.6f);
        Assert.Equal(Color.red, renderer.materials[0].GetColor("_Color"));
        change.FadeToOriginalColor();
        Seconds(0.6f);
        Assert.Equal(Color.white, renderer.materials[0].GetColor("_Color"));

        Light lamp = new GameObject("Lamp").AddComponent<Light>();
        lamp.intensity = 1f;
        FlickeringLight flicker = lamp.gameObject.AddComponent<FlickeringLight>();
        flicker.UseMat = false;
        flicker.curve = new AnimationCurve(new Keyframe(0f, -1f), new Keyframe(1f, -1f));
        flicker.RandomMin = 2;
        flicker.RandomMax = 3;
        flicker.SoundOnFlicker.Add(Sound("Buzz"));
        Frames(2);
        Assert.Equal(0f, lamp.intensity, 3);
        Assert.True(flicker.SoundOnFlicker[0].targetSource.isPlaying);
        Seconds(1.1f);
        Assert.Equal(1f, lamp.intensity, 3);
        Seconds(2.2f);
        Assert.Equal(0f, lamp.intensity, 3);

        SpriteRenderer sprite = new GameObject("Ghost").AddComponent<SpriteRenderer>();
        sprite.gameObject.SetActive(false);
        FlickrObj flickr = sprite.gameObject.AddComponent<FlickrObj>();
        flickr.targetType = FlickrTargetType.SpriteRenderer;
        flickr.flickrCurve = new AnimationCurve(new Keyframe(0f, 0.2f), new Keyframe(1f, 0.6f));
        flickr.autoStart = true;
        sprite.gameObject.SetActive(true);
        Frames(1);
        Assert.InRange(sprite.color.r, 0.2f, 0.25f);
        Seconds(0.5f);
        // The two keyframes have flat tangents, so the curve is symmetric and gives 0.4 halfway,
        // 0.5 s in.
        Assert.InRange(sprite.color.r, 0.38f, 0.45f);
    }

    [Fact]
    public void SpawnersHandOutTheirInstancesWithinTheLimitsAndTakeThemBackAtTheEndOfTheirLife()
    {
        GameObject prefab = new GameObject("Walker");
        ObjectSpawned spawned = prefab.AddComponent<ObjectSpawned>();
        spawned.useAnimCurves = false;
        spawned.useLifeTime = true;
        spawned.lifeTime = 1f;
        spawned.walkSpeed = 2f;
        // The template is kept inactive so it never runs itself. FindObjectsOfType also skips
        // inactive objects, so the template never shows up in the walker count.
        prefab.SetActive(false);
        ObjectSpawner Spawner(float x)
        {
            ObjectSpawner spawner = new GameObject("Spawner").AddComponent<ObjectSpawner>();
            spawner.transform.position = new Vector3(x, 0f, 0f);
            spawner.spawnObject.Add(prefab);
            spawner.preWarmCount = 1;
            spawner.maxActiveInstances = 2;
            spawner.spawnCooldown = 0.5f;
            return spawner;
        }
        ObjectSpawnManager manager = new GameObject("Spawns").AddComponent<ObjectSpawnManager>();
        manager.objSpawner.Add(Spawner(0f));
        manager.objSpawner.Add(Spawner(10f));
        manager.globalInstanceLimit = 3;
        Frames(2);
        List<ObjectSpawned> Walkers() => new List<ObjectSpawned>(Object.FindObjectsOfType<ObjectSpawned>());
        Assert.Equal(2, Walkers().Count);
        // Each spawner pre-warms one instance, so two walkers are out before any cooldown has
        // passed.
        Assert.Equal(2, ObjectSpawnManager.CurrentGlobalInstancesCount);
        Seconds(0.6f);
        // After the 0.5 s cooldown, each spawner (limit 2) may let out another walker. The global
        // limit of 3 allows only one of them.
        Assert.Equal(3, Walkers().Count);
        Assert.Equal(3, ObjectSpawnManager.CurrentGlobalInstancesCount);
        // At walkSpeed 2, a walker out since the first frames has gone 2 × 0.6 = 1.2 along z.
        Assert.Contains(Walkers(), w => w.transform.position.z > 1f);

        // At the end of a walker's life it goes back to its spawner, which lets the next one out.
        Seconds(0.5f);
        // Walkers returning and new ones leaving overlap here, so only a range can be relied on.
        Assert.InRange(ObjectSpawnManager.CurrentGlobalInstancesCount, 1, 3);
        manager.StopSpawning();
        Seconds(2);
        // StopSpawning stops new walkers. The 1 s lifetime then takes back every walker still out
        // within the 2 s waited.
        Assert.Empty(Walkers());
        Assert.Equal(0, ObjectSpawnManager.CurrentGlobalInstancesCount);
    }
}
