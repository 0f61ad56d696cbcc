/*
 * Plays the game's scripted set pieces inside the engine host: each test builds a small scene from
 * components, moves time forward with Frames and Seconds, and asserts the state the objects reach.
 * The static helpers at the top build a player with a rigidbody on ground, give it Health with a
 * save point, fill EventTriggerSystem call lists and make lights that can explode. Later helpers
 * add views, doors and show-triggers. The Heart and ending tests register scene builders with
 * EngineHost and load them through GameManagerScript. Those builders store what they create in
 * static fields, which the test reads after each load. The tests share the
 * GameManagerScript.Instant singleton and the InputManager flags, and assert on both directly.
 */
using System.Collections.Generic;
using Cinemachine;
using TriggerSystem;
using UnityEngine;
using Xunit;

/// <summary>
/// Assertions sit between fixed Frames and Seconds calls, so changing any timing value below
/// changes which moment an assertion sees.
/// </summary>
public class SetPieceTests : EngineTest
{
    /// <summary>A dream level's player rig (with a rigidbody) standing on wide ground.</summary>
    static PlayerBehaviour Player(Vector3 at)
    {
        // Adds a non-kinematic Rigidbody so physics moves the player. The ground block goes one
        // unit under the feet, with its depth scaled to 100.
        PlayerBehaviour player = PlayerMovementTests.Player(at);
        player.gameObject.AddComponent<Rigidbody>().isKinematic = false;
        PlayerMovementTests.Block(at.x, at.y - 1f, 200f).transform.localScale = new Vector3(1f, 1f, 100f);
        return player;
    }

    /// <summary>The player of a level where they can die: Health respawning at a save point, the model's LedgeClimb.</summary>
    static Health Mortal(PlayerBehaviour player, Vector3 savePoint)
    {
        // The LedgeClimb goes on the first child and is disabled at once, so it is present but
        // does not run.
        player.transform.GetChild(0).gameObject.AddComponent<LedgeClimb>().enabled = false;
        Health health = player.gameObject.AddComponent<Health>();
        // OnGetAlive gets a fresh UnityEvent with no listeners. The save point is a new bare
        // transform placed at savePoint.
        health.OnGetAlive = new UnityEngine.Events.UnityEvent();
        health.SavePoint = new GameObject("SavePoint").transform;
        health.SavePoint.position = savePoint;
        return health;
    }

    /// <summary>
    /// Adds one MallTrigger per (target, method) pair, each started only by an explicit call
    /// (EventCondition.OnCall). With no pairs it returns a system with no commands, which is how
    /// the Heart builders use it.
    /// </summary>
    static EventTriggerSystem Calls(GameObject on, params (MonoBehaviour target, string method)[] calls)
    {
        EventTriggerSystem events = on.AddComponent<EventTriggerSystem>();
        foreach ((MonoBehaviour target, string method) in calls)
            events.eventCommands.Add(new MallTrigger { triggerScript = target, triggerMethod = method, startCondition = EventCondition.OnCall });
        return events;
    }

    /// <summary>
    /// A light at intensity 1 with a LightExplode whose curve goes from 0 at 0 s to 1 at 0.5 s. The
    /// second test swaps in a 5 s curve.
    /// </summary>
    static Light ExplodingLight(string name)
    {
        Light light = new GameObject(name).AddComponent<Light>();
        light.intensity = 1f;
        light.gameObject.AddComponent<LightExplode>().IntensityCurve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.5f, 1f));
        return light;
    }

    [Fact]
    public void TheRustyKeyStartsTheShadowBossWhoseObstaclesSlowThePlayerAndWhoseCatchResetsTheStageWithTheLightsBack()
    {
        // Puts the player at x 0 with the save point at x -2. A kinematic body is not moved by
        // physics, so the player stays at x 0 for the distances below.
        PlayerBehaviour player = Player(new Vector3(0f, 1f, 0f));
        player.GetComponent<Rigidbody>().isKinematic = true;
        Health health = Mortal(player, new Vector3(-2f, 1f, 0f));
        GameManagerScript gm = GameManagerScript.Instant;

        // The spawner's OffTrigger starts disabled. Its enabled flag is read as the sign that
        // spawning runs: on after the start, off at the catch, on again after the respawn.
        ObstacleSpawner spawner = new GameObject("ObstacleSpawner").AddComponent<ObstacleSpawner>();
        spawner.OffTrigger = spawner.gameObject.AddComponent<BoxCollider>();
        spawner.OffTrigger.isTrigger = true;
        spawner.OffTrigger.enabled = false;
        // One spawn at x 10, a target at x -10, speed 8 and 3 s between spawns. The first rock
        // appears at 3 s and covers the 10 units to the player in 10 / 8 = 1.25 s, so it hits by
        // about 4.25 s, inside the 4.6 s wait.
        spawner.SpawnPositions.Add(new GameObject("Spawn").transform);
        spawner.SpawnPositions[0].position = new Vector3(10f, 1f, 0f);
        spawner.obstacleTarget = new GameObject("ObstacleTarget").transform;
        spawner.obstacleTarget.position = new Vector3(-10f, 1f, 0f);
        spawner.moveSpeed = 8f;
        spawner.timeBetween = 3f;
        // The rock template is parked at y 50, far above the scene, with a half-unit box and
        // gravity off so it does not fall.
        GameObject rock = new GameObject("Rock");
        rock.transform.position = new Vector3(0f, 50f, 0f);
        rock.AddComponent<BoxCollider>().size = new Vector3(0.5f, 0.5f, 0.5f);
        rock.AddComponent<Rigidbody>().useGravity = false;
        rock.AddComponent<ObstacleMoveTowards>();
        spawner.obstacles.Add(rock);

        // Two exploding lights and one lamp with white emission. The flicker's curve is flat at 1
        // over one second, and it stays disabled until the lights return.
        BossLight lights = new GameObject("BossLights").AddComponent<BossLight>();
        lights.Speed = 2f;
        lights.LightsPointlights.Add(ExplodingLight("PointLight"));
        lights.EmissionLights.Add(ExplodingLight("EmissionLight"));
        MeshRenderer lamp = new GameObject("Lamp").AddComponent<MeshRenderer>();
        lamp.material = new Material(Shader.Find("Standard"));
        lamp.material.SetColor("_EmissionColor", Color.white);
        lights.EmissionRenderer.Add(lamp);
        lights.lightOnSound = EnemyAndNpcTests.Sound<AudioTriggerSystem>("LightOn");
        FlickeringLight flicker = lights.EmissionLights[0].gameObject.AddComponent<FlickeringLight>();
        flicker.UseMat = false;
        flicker.curve = new AnimationCurve(new Keyframe(0f, 1f), new Keyframe(1f, 1f));
        flicker.enabled = false;
        lights.LightFlicker.Add(flicker);

        // The shadow root starts at x 16 and MoveObject heads along -x at speed 2. The Shadow
        // child carries the trigger sphere and the ShadowBoss, which is handed the mover, lights,
        // fader and spawner.
        GameObject bossRoot = new GameObject("ShadowBossRoot");
        bossRoot.transform.position = new Vector3(16f, 1f, 0f);
        MoveObject mover = bossRoot.AddComponent<MoveObject>();
        mover.direction = new Vector3(-1f, 0f, 0f);
        mover.speed = 2f;
        GameObject shadow = PersistentScene.Child(bossRoot, "Shadow");
        shadow.AddComponent<SphereCollider>().isTrigger = true;
        ShadowBoss boss = shadow.AddComponent<ShadowBoss>();
        boss.Mover = mover;
        boss.Animator = shadow.AddComponent<Animator>();
        boss.BossLight = lights;
        boss.ScreenFader = ScriptableObject.CreateInstance<FadeScreenBoolean>();
        boss.ObstacleSpawner = spawner;

        // The start's trueEvents call, in order: SaveResetPosition on the boss, Move on the mover,
        // StartSpawning on the spawner.
        HeartBossTriggerStart start = new GameObject("BossStart").AddComponent<HeartBossTriggerStart>();
        start.trueEvents = Calls(start.gameObject, (boss, "SaveResetPosition"), (mover, "Move"), (spawner, "StartSpawning"));
        Frames(30);
        // Baseline speed after 30 settling frames; the later checks compare against half of it.
        float speed = player.moveSpeed;

        // Without the Rusty Key nothing starts.
        start.Interact();
        // One second after the refused interaction, the root is still exactly at x 16, so Move was
        // not called.
        Seconds(1);
        Assert.Equal(new Vector3(16f, 1f, 0f), bossRoot.transform.position);
        // The key is registered as available and then obtained. After that the same Interact
        // succeeds, and two frames later OffTrigger is already on.
        InventoryTests.NewItem(gm.CollectiblesObtained, "Rusty Key", Item.ItemCategory.Collectibles);
        gm.AddCollectible("Rusty Key");
        start.Interact();
        Frames(2);
        Assert.True(spawner.OffTrigger.enabled);

        // A rock spawns after 3 s and flies for over a second at the player: the hit halves the speed for a second.
        Seconds(4.6f);
        Assert.Equal(speed * 0.5f, player.moveSpeed);
        Assert.True(bossRoot.transform.position.x < 8f);

        // The shadow closes in, slowing the player, and catches them: the lights burst, the player dies.
        int frames = 0;
        // Polls for the Kill flag, bounded at 600 frames. By then the speed must be under half the
        // baseline, slower than a rock hit alone makes it.
        while (!boss.Animator.GetBool("Kill") && frames++ < 600)
            Frames(1);
        Assert.True(player.moveSpeed < speed * 0.5f);
        Assert.False(spawner.OffTrigger.enabled);
        // Catch plus 1.1 s: the player is dead, the point light is at 0, and the root is back at
        // the x 16 stored by SaveResetPosition.
        Seconds(1.1f);
        Assert.True(health.Dead);
        Assert.Equal(0f, lights.LightsPointlights[0].intensity);
        Assert.Equal(new Vector3(16f, 1f, 0f), bossRoot.transform.position);

        // Respawned at the save point; the lights come back one after the other, then flicker; the shadow walks again.
        Seconds(10);
        Assert.False(health.Dead);
        Assert.InRange(player.transform.position.x, -2.5f, -1.5f);
        // Precision 1 accepts any intensity that rounds to 1.5 at one decimal.
        Assert.Equal(1.5f, lights.LightsPointlights[0].intensity, 1);
        Assert.True(lights.EmissionLights[0].intensity > 1f);
        Assert.True(flicker.enabled);
        Assert.Equal(2f, mover.speed);
        Assert.True(spawner.OffTrigger.enabled);
    }

    [Fact]
    public void TheBossLightsTurnedOnDuringTheirExplosionCutItShortAndComeBackOn()
    {
        // Same light rig as the boss test, without the boss. The 5 s curves keep ExplodeAll
        // running, so TurnOnLights lands in the middle of it.
        BossLight lights = new GameObject("BossLights").AddComponent<BossLight>();
        lights.Speed = 2f;
        lights.LightsPointlights.Add(ExplodingLight("PointLight"));
        lights.EmissionLights.Add(ExplodingLight("EmissionLight"));
        foreach (Light light in new[] { lights.LightsPointlights[0], lights.EmissionLights[0] })
            light.GetComponent<LightExplode>().IntensityCurve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(5f, 1f));
        MeshRenderer lamp = new GameObject("Lamp").AddComponent<MeshRenderer>();
        lamp.material = new Material(Shader.Find("Standard"));
        lamp.material.SetColor("_EmissionColor", Color.white);
        lights.EmissionRenderer.Add(lamp);
        lights.lightOnSound = EnemyAndNpcTests.Sound<AudioTriggerSystem>("LightOn");
        Frames(2);

        // Two frames confirm the explosion is running before TurnOnLights. Six seconds outlast the
        // 5 s curve, so the final intensities (about 1.5 and just under 2) show the lights came
        // back on.
        lights.ExplodeAll();
        Frames(2);
        Assert.True(lights.LightsPointlights[0].GetComponent<LightExplode>().Exploding);
        lights.TurnOnLights();
        Seconds(6);
        Assert.False(lights.LightsPointlights[0].GetComponent<LightExplode>().Exploding);
        Assert.False(lights.EmissionLights[0].GetComponent<LightExplode>().Exploding);
        Assert.InRange(lights.LightsPointlights[0].intensity, 1.4f, 1.5f);
        Assert.InRange(lights.EmissionLights[0].intensity, 1.9f, 1.99f);
    }

    [Fact]
    public void TheSectionsStepForwardAndBackWithinTheirEndsAndMovingToTheCurrentOneKeepsItOn()
    {
        // Three sections, with only Section0 active at the start.
        SectionHandler handler = new GameObject("Sections").AddComponent<SectionHandler>();
        handler.MySections = new[] { new GameObject("Section0"), new GameObject("Section1"), new GameObject("Section2") };
        handler.MySections[1].SetActive(false);
        handler.MySections[2].SetActive(false);
        Frames(1);

        // Index trace: 0 → 1 → 2 → the third call meets the upper end and stays at 2 → back to 1.
        // Only Section1 is left active.
        handler.MoveToNextSection();
        handler.MoveToNextSection();
        handler.MoveToNextSection();
        handler.MoveToPreviousSection();
        Assert.False(handler.MySections[0].activeSelf);
        Assert.True(handler.MySections[1].activeSelf);
        Assert.False(handler.MySections[2].activeSelf);

        // Moving to the section that is already current must leave it active and CurrentSection at
        // 1.
        handler.MoveToASection(1);
        Assert.True(handler.MySections[1].activeSelf);
        Assert.Equal(1, handler.CurrentSection);
    }

    [Fact]
    public void TheBalloonLiftsThePlayerFliesLandsAndFliesAwayEmptyReadyForAnotherRide()
    {
        // A Main Camera with a disabled CameraFollow3D and a grass block on layer 9. The balloon
        // starts at (1, 0.5, 0), and that position is checked again when it returns.
        PlayerBehaviour player = Player(new Vector3(0f, 1f, 0f));
        GameObject cam = new GameObject("Main Camera");
        cam.tag = "MainCamera";
        cam.AddComponent<Camera>();
        cam.AddComponent<CameraFollow3D>().enabled = false;
        GameObject grass = PlayerMovementTests.Block(0f, 0f, 200f);
        grass.layer = 9;
        grass.transform.localScale = new Vector3(1f, 1f, 100f);
        BalloonController balloon = new GameObject("Balloon").AddComponent<BalloonController>();
        balloon.transform.position = new Vector3(1f, 0.5f, 0f);
        balloon.prompt = new GameObject("Prompt").AddComponent<ShowAndHide>();
        balloon.flyLoopSound = EnemyAndNpcTests.Sound<AudioTriggerSystem>("FlyLoop");
        balloon.flyLoopSound.loop = true;
        // After the balloon flies away, this DisableJumpOnEnable must be disabled again.
        balloon.DisableJump = PersistentScene.Child(balloon.gameObject, "NoJump", false).AddComponent<DisableJumpOnEnable>();
        Frames(30);
        Assert.Equal(BalloonState.Waiting, balloon.currentState);

        // Interact turns DeactivateEffects on at once. 3.5 s later the player is a child of the
        // balloon, with movement disabled and a kinematic body.
        balloon.Interact();
        Assert.True(InputManager.DeactivateEffects);
        Seconds(3.5f);
        Assert.Same(balloon.transform, player.transform.parent);
        Assert.True(player.DisableMovements);
        Assert.True(player.GetComponent<Rigidbody>().isKinematic);
        // Six more seconds: Flying with the loop sound on, and the player between 4 and 7 high and
        // past z 3.
        Seconds(6);
        Assert.Equal(BalloonState.Flying, balloon.currentState);
        Assert.True(balloon.flyLoopSound.IsPlaying);
        Assert.InRange(player.transform.position.y, 4f, 7f);
        Assert.True(player.transform.position.z > 3f);

        int landing = 0;
        // Polls for FlyingAway, bounded at 1200 frames. At that point the player is unparented,
        // can move, has a dynamic body again, and the loop sound and jump block are off.
        while (balloon.currentState != BalloonState.FlyingAway && landing++ < 1200)
            Frames(1);
        Assert.Equal(BalloonState.FlyingAway, balloon.currentState);
        Assert.Null(player.transform.parent);
        Assert.False(player.DisableMovements);
        Assert.False(player.GetComponent<Rigidbody>().isKinematic);
        Assert.False(balloon.flyLoopSound.IsPlaying);
        Assert.False(balloon.DisableJump.enabled);
        // 2.5 s later the empty balloon is Waiting at its start position with input free. A second
        // Interact picks the player up again after the same 3.5 s.
        Seconds(2.5f);
        Assert.Equal(BalloonState.Waiting, balloon.currentState);
        Assert.Equal(new Vector3(1f, 0.5f, 0f), balloon.transform.position);
        Assert.False(InputManager.DeactiveInputs);

        balloon.Interact();
        Seconds(3.5f);
        Assert.Same(balloon.transform, player.transform.parent);
    }

    [Fact]
    public void TheMoonSetsAsTheSunRisesAndTheNightLightFollowsTheMoon()
    {
        GameObject nightLight = new GameObject("NightLight");
        GameObject moon = new GameObject("Moon");
        moon.transform.position = new Vector3(0f, 400f, 0f);
        moon.AddComponent<Light>().intensity = 0.5f;
        moon.AddComponent<DayToNight>().Speed = 90f;
        moon.GetComponent<DayToNight>().MainLight = nightLight;
        // The sun sits 800 along the moon's local forward. After LookAt(0, 0, 0) from (0, 400, 0)
        // that forward points straight down, so the sun starts at world y -400, opposite the moon.
        GameObject sun = PersistentScene.Child(moon, "Sun");
        sun.transform.localPosition = new Vector3(0f, 0f, 800f);
        sun.AddComponent<Light>().intensity = 0f;
        sun.AddComponent<DayToNight>().Speed = 90f;
        moon.transform.LookAt(Vector3.zero);
        Frames(1);
        // After one frame, with the moon up and lit, NightLight (the moon's MainLight) is active.
        Assert.True(nightLight.activeSelf);

        // At Speed 90 both lights must swap places every two seconds. After 2 s the sun is above y
        // 390 and bright while the moon is dim; after 4 s the moon is back up with NightLight on.
        Seconds(2);
        Assert.True(sun.transform.position.y > 390f);
        Assert.False(nightLight.activeSelf);
        Assert.True(moon.GetComponent<Light>().intensity < 0.05f);
        Assert.True(sun.GetComponent<Light>().intensity > 1.5f);

        Seconds(2);
        Assert.True(moon.transform.position.y > 390f);
        Assert.True(nightLight.activeSelf);
        Assert.True(sun.GetComponent<Light>().intensity < 0.5f);
    }

    [Fact]
    public void WalkingTowardsTheNextSnowTileRecentresItAndCarriesThePlayerSnowAndFootprintsAlong()
    {
        // Three snow tiles 300 apart, at x 0, 300 and -300, with tile 0 as CurrentMap.
        MapLoop loop = new GameObject("MapLoop").AddComponent<MapLoop>();
        foreach (float x in new[] { 0f, 300f, -300f })
        {
            MapLoopPart tile = new GameObject("Snow" + x).AddComponent<MapLoopPart>();
            tile.transform.position = new Vector3(x, 0f, 0f);
            tile.MapLoop = loop;
            loop.MapInstances.Add(tile);
        }
        loop.CurrentMap = loop.MapInstances[0];
        loop.Player = new GameObject("Player").transform;
        loop.Player.position = new Vector3(100f, 0f, 0f);
        loop.PlayerCamera = new GameObject("Main Camera").transform;
        loop.PlayerCamera.position = new Vector3(100f, 5f, -10f);
        loop.Mafurako = new GameObject("Mafurako").transform;
        loop.Mafurako.position = new Vector3(50f, 0f, 0f);
        ParticleSystem snow = new GameObject("Snow").AddComponent<ParticleSystem>();
        // One particle at x 140 with a 100 s lifetime and no velocity, so its x changes only if
        // the loop moves it.
        snow.Emit(new ParticleSystem.EmitParams { position = new Vector3(140f, 10f, 0f), velocity = Vector3.zero, startLifetime = 100f }, 1);
        loop.SnowParticleSystems = new List<ParticleSystem> { snow };
        FootStep.Sprite.FootStepPrint prints = loop.Player.gameObject.AddComponent<FootStep.Sprite.FootStepPrint>();
        prints.Use3D = true;
        loop.FootStepPrinter = prints;
        prints.PlayerAnimator = PersistentScene.Child(loop.Player.gameObject, "Model").AddComponent<Animator>();
        prints.LeftFootPosition = prints.PlayerAnimator.transform;
        // FootStepLeft rises from -1 to 1 between frames. That rise must leave exactly one print,
        // at the left foot, which is the Model child at the player's x.
        prints.PlayerAnimator.SetFloat("FootStepLeft", -1f);
        Frames(2);
        // Two frames in, the player is parented to the current tile.
        Assert.Same(loop.MapInstances[0].transform, loop.Player.parent);

        loop.Player.position = new Vector3(145f, 0f, 0f);
        prints.PlayerAnimator.SetFloat("FootStepLeft", 1f);
        Frames(1);
        Assert.Single(prints.FootSteps);
        // At x 145 tile 0 is still current.
        Assert.Same(loop.MapInstances[0], loop.CurrentMap);

        // At x 160 tile 1 is recentred from 300 to 0 and tile 0 moves to 300. Player, camera,
        // flake and print all shift by -300: 160 → -140, 100 → -200, 140 → -160, 145 → -155.
        // Mafurako stays at world x 50 but becomes a child of tile 1.
        loop.Player.position = new Vector3(160f, 0f, 0f);
        Frames(1);
        Assert.Same(loop.MapInstances[1], loop.CurrentMap);
        Assert.Equal(Vector3.zero, loop.MapInstances[1].transform.position);
        Assert.Equal(new Vector3(300f, 0f, 0f), loop.MapInstances[0].transform.position);
        Assert.Equal(new Vector3(-140f, 0f, 0f), loop.Player.position);
        Assert.Equal(new Vector3(-200f, 5f, -10f), loop.PlayerCamera.position);
        Assert.Equal(new Vector3(50f, 0f, 0f), loop.Mafurako.position);
        Assert.Same(loop.MapInstances[1].transform, loop.Mafurako.parent);
        // GetParticles fills the given buffer and returns the live count, so the buffer is sized
        // to maxParticles and the count must be 1.
        ParticleSystem.Particle[] flakes = new ParticleSystem.Particle[snow.main.maxParticles];
        Assert.Equal(1, snow.GetParticles(flakes));
        Assert.Equal(-160f, flakes[0].position.x, 3);
        Assert.Equal(-155f, prints.FootSteps[0].FootStepRenderer.transform.position.x, 3);
    }


    /// <summary>
    /// BuildHeart sets these on each Heart load. After a rooftop load, roofDoor still holds the
    /// Heart_Main door, and teleporter is null after a Heart_Main load.
    /// </summary>
    static HeartSecretLevelHelper secret;
    static HeartToRoofDoor roofDoor;
    static GameObject teleporter;

    /// <summary>Heart_Main's jellyfish shrine and rooftop door (its event loads Heart_Rooftop); Heart_Rooftop's shrine and teleporter.</summary>
    static void BuildHeart(bool rooftop)
    {
        // Both scenes get a shrine with a trigger collider, a success sound and an empty
        // OnSuccessEvents. TeleportObj is the rooftop teleporter or null.
        secret = new GameObject("SecretShrine").AddComponent<HeartSecretLevelHelper>();
        secret.gameObject.AddComponent<BoxCollider>().isTrigger = true;
        secret.SuccessSound = EnemyAndNpcTests.Sound<AudioTriggerSystem>("Success");
        secret.OnSuccessEvents = Calls(secret.gameObject);
        teleporter = rooftop ? new GameObject("Teleporter") : null;
        secret.TeleportObj = teleporter;
        if (rooftop)
            return;
        roofDoor = new GameObject("RoofDoor").AddComponent<HeartToRoofDoor>();
        // GetItemFromName needs "Rusty Key" registered with the game manager, and the test does
        // that before its first load.
        roofDoor.RustyKey = GameManagerScript.Instant.GetItemFromName("Rusty Key");
        roofDoor.interactionTrigger = Calls(roofDoor.gameObject);
        roofDoor.DoorLockedSound = EnemyAndNpcTests.Sound<AudioTriggerSystem>("Locked");
        // The "Open" child's call list sorts this ActiveTrigger, which loads Heart_Rooftop at fade
        // speed 1.
        ActiveTrigger toRoof = roofDoor.gameObject.AddComponent<ActiveTrigger>();
        toRoof.triggerObjects = new[] { new Trigger { _Type = Trigger.DataType.LoadScene, NewSceneName = "Heart_Rooftop", FadeToBlackSpeed = 1f } };
        roofDoor.ev = Calls(PersistentScene.Child(roofDoor.gameObject, "Open"), (toRoof, "SortTrigger"));
    }

    [Fact]
    public void SixJellyfishUnlockTheStreetSecretWhichShowsTheRooftopTeleporterBehindTheRustyKeyDoor()
    {
        PlayerBehaviour player = Player(new Vector3(0f, 1f, 0f));
        GameManagerScript gm = GameManagerScript.Instant;
        InventoryTests.MainCamera();
        Frames(2);
        // The menu panel is hidden and the key obtained. Six jellyfish are registered, and the
        // first four (GetRange(0, 4)) are marked obtained before any scene loads.
        gm.MainMenuPannel.SetActive(false);
        InventoryTests.NewItem(gm.CollectiblesObtained, "Rusty Key", Item.ItemCategory.Collectibles);
        gm.AddCollectible("Rusty Key");
        for (int i = 0; i < 6; i++)
            InventoryTests.NewItem(gm.JellyfishObtained, "Jellyfish" + i, Item.ItemCategory.Jellyfish);
        gm.JellyfishObtained.ObtainedItemList.AddRange(gm.JellyfishObtained.AvailableItemList.GetRange(0, 4));
        // Each builder runs when LoadNewScene loads its scene; five seconds covers one load.
        EngineHost.RegisterScene("Heart_Main", () => BuildHeart(false));
        EngineHost.RegisterScene("Heart_Rooftop", () => BuildHeart(true));

        // Before the secret the rooftop teleporter is hidden; with four jellyfish the shrine can't be reached.
        gm.LoadNewScene("Heart_Rooftop", 0f, 1f);
        Seconds(5);
        Assert.False(teleporter.activeSelf);
        gm.LoadNewScene("Heart_Main", 0f, 1f);
        Seconds(5);
        Assert.False(secret.GetComponent<Collider>().enabled);

        // Five: reachable, but the player shakes her head; six: the street secret is unlocked.
        gm.JellyfishObtained.ObtainedItemList.Add(gm.JellyfishObtained.AvailableItemList[4]);
        secret.Interact();
        Assert.False(gm.HasUnlockedEvent(DreamUnlockables.StreetEvent.STREET_SECRET_TRIGGER));
        Assert.True(player.Anim.GetCurrentAnimatorStateInfo(0).IsName("ShakeHeadNo"));
        gm.JellyfishObtained.ObtainedItemList.Add(gm.JellyfishObtained.AvailableItemList[5]);
        secret.Interact();
        Assert.True(gm.HasUnlockedEvent(DreamUnlockables.StreetEvent.STREET_SECRET_TRIGGER));
        Assert.True(secret.SuccessSound.IsPlaying);

        // The door takes the Rusty Key and leads to the rooftop, where the teleporter now stands.
        roofDoor.Interact();
        Assert.False(roofDoor.interactionTrigger.enabled);
        EnemyAndNpcTests.Pick(gm, "Rusty Key");
        Frames(1);
        Assert.True(gm.GetCollectibleUsed("Rusty Key"));
        Seconds(6);
        Assert.Equal("Heart_Rooftop", gm.CurrentSceneName);
        Assert.True(teleporter.activeSelf);
        // The rebuilt rooftop shrine also plays its success sound.
        secret.Interact();
        Assert.True(secret.SuccessSound.IsPlaying);
    }

    /// <summary>
    /// An ActiveTrigger that would activate shown, added disabled. The lever assertions read its
    /// enabled flag as the result.
    /// </summary>
    static ActiveTrigger Shows(GameObject on, GameObject shown)
    {
        ActiveTrigger trigger = on.AddComponent<ActiveTrigger>();
        trigger.triggerObjects = new[] { new Trigger { _Type = Trigger.DataType.GameObjectActiavtion, Selected = shown, Active = true } };
        trigger.enabled = false;
        return trigger;
    }

    [Fact]
    public void TheSchoolLeverIsOfferedWhenOwnedPlacedWhenUsedPulledWhenItsEventIsSavedAndResetWhenThePlayerDies()
    {
        // placedLever and toiletOpen live outside Load, so what one load activates stays active at
        // the next. opened counts Event calls across every instance.
        GameManagerScript gm = InventoryTests.InPlay();
        Item leverItem = InventoryTests.NewItem(gm.CollectiblesObtained, "Lever", Item.ItemCategory.Collectibles);
        GameObject placedLever = new GameObject("PlacedLever");
        GameObject toiletOpen = new GameObject("ToiletOpen");
        placedLever.SetActive(false);
        toiletOpen.SetActive(false);
        int opened = 0;
        // Each call builds a new JustForLeverSchool and runs one frame, so each block sees how a
        // fresh instance sets itself up from the current inventory and event state.
        JustForLeverSchool Load()
        {
            JustForLeverSchool lever = new GameObject("LeverChain").AddComponent<JustForLeverSchool>();
            lever.MyItem = leverItem;
            lever.RelatedList = gm.CollectiblesObtained;
            lever.Event = new UnityEngine.Events.UnityEvent();
            lever.Event.AddListener(() => opened++);
            lever.StartingTrigger = Shows(PersistentScene.Child(lever.gameObject, "Start"), null);
            lever.PutTheLever = Shows(PersistentScene.Child(lever.gameObject, "Put"), placedLever);
            lever.PullTheLever = Shows(PersistentScene.Child(lever.gameObject, "Pull"), toiletOpen);
            Frames(1);
            return lever;
        }

        // Trace: not owned → start off; owned → start on, lever not placed; used → start off,
        // lever placed, pull on, toilet shut; pulled event saved → toilet open, pull off. Across
        // the four loads the Event fired once.
        Assert.False(Load().StartingTrigger.enabled);
        gm.AddCollectible("Lever");
        JustForLeverSchool owned = Load();
        Assert.True(owned.StartingTrigger.enabled);
        Assert.False(placedLever.activeSelf);
        gm.SetCollectibleUsed("Lever");
        JustForLeverSchool used = Load();
        Assert.False(used.StartingTrigger.enabled);
        Assert.True(placedLever.activeSelf);
        Assert.True(used.PullTheLever.enabled);
        Assert.False(toiletOpen.activeSelf);
        gm.UnlockEvent(DreamUnlockables.SchoolEvent.SCHOOL_CLASSROOMS_TOILET_LEVER_PULLED);
        JustForLeverSchool pulled = Load();
        Assert.True(toiletOpen.activeSelf);
        Assert.False(pulled.PullTheLever.enabled);
        Assert.Equal(1, opened);

        // A pulled lever of the lever game goes back to idle, usable again, while the player is dead.
        GameObject leverGame = new GameObject("LeverGame");
        ActiveTrigger pull = Shows(leverGame, null);
        Animator animator = leverGame.AddComponent<Animator>();
        animator.Play("Pulled");
        AudioSource creak = leverGame.AddComponent<AudioSource>();
        creak.clip = AudioClip.Create("Creak", 44100, 1, 44100, false);
        creak.Play();
        LeverReset reset = leverGame.AddComponent<LeverReset>();
        reset.PlayerHealth = new GameObject("Player").AddComponent<Health>();
        Frames(2);
        Assert.False(pull.enabled);
        // Within one frame of Dead, the pull trigger is enabled, the animator is put to Idle and
        // disabled, and the creak is stopped.
        reset.PlayerHealth.Dead = true;
        Frames(1);
        Assert.True(pull.enabled);
        Assert.True(animator.GetCurrentAnimatorStateInfo(0).IsName("Idle"));
        Assert.False(animator.enabled);
        Assert.False(creak.isPlaying);
    }

    static CinemachineVirtualCamera View(string name, bool enabled)
    {
        CinemachineVirtualCamera view = new GameObject(name).AddComponent<CinemachineVirtualCamera>();
        view.enabled = enabled;
        return view;
    }

    /// <summary>
    /// A named child of the toilet with a BoxCollider, returned as a pair for the tuple assignments
    /// below.
    /// </summary>
    static (Transform door, Collider collider) Door(Toilet toilet, string name)
    {
        GameObject door = PersistentScene.Child(toilet.gameObject, name);
        return (door.transform, door.AddComponent<BoxCollider>());
    }

    [Fact]
    public void TheBlockWorldToiletTurnsTheViewAroundRecoloursThePromptsAndWalksThePlayerOutTheOtherDoor()
    {
        GameManagerScript gm = InventoryTests.InPlay();
        // The player comes from InventoryTests with a disabled PlayerBehaviour, whose Anim is the
        // first child's Animator and whose LedgeClimb is added there disabled.
        GameObject player = InventoryTests.Player(new Vector3(0f, 1f, 0f));
        PlayerBehaviour behaviour = player.AddComponent<PlayerBehaviour>();
        behaviour.enabled = false;
        behaviour.Anim = player.transform.GetChild(0).GetComponent<Animator>();
        behaviour.MyledgeClimb = player.transform.GetChild(0).gameObject.AddComponent<LedgeClimb>();
        behaviour.MyledgeClimb.enabled = false;

        // The arrow should take ColorA in the normal view and ColorB in the inversed one. Blue
        // after door A is ColorB, from the inversed view.
        BlockWorldPromptColorHandler prompts = new GameObject("Prompts").AddComponent<BlockWorldPromptColorHandler>();
        prompts.ColorA = Color.red;
        prompts.ColorB = Color.blue;
        ShowAndHide prompt = new GameObject("Prompt").AddComponent<ShowAndHide>();
        SpriteRenderer arrow = PersistentScene.Child(prompt.gameObject, "Arrow").AddComponent<SpriteRenderer>();
        prompts.Prompts = new List<PromptSetup> { new PromptSetup { PromptHandler = prompt, NormalView = PromptColor.ColorA, InversedView = PromptColor.ColorB } };

        // The normal view starts enabled, and the inversed view and toilet camera start disabled.
        // The exit is at (-3, 1, 2).
        Toilet toilet = new GameObject("Toilet").AddComponent<Toilet>();
        toilet.PromptHandler = prompts;
        toilet.NormalCameraView = View("NormalView", true);
        toilet.InversedCameraView = View("InversedView", false);
        toilet.ToiletCamera = View("ToiletCamera", false);
        toilet.RotationCenter = new GameObject("RotationCenter").transform;
        toilet.ToiletFlushSound = EnemyAndNpcTests.Sound<AudioTriggerSystem>("Flush");
        (toilet.DoorA, toilet.ColliderDoorA) = Door(toilet, "DoorA");
        (toilet.DoorB, toilet.ColliderDoorB) = Door(toilet, "DoorB");
        toilet.MovePlayer = toilet.gameObject.AddComponent<MovePlayerToPosition>();
        toilet.MovePlayer.DistanceOffset = 0.2f;
        Transform exit = new GameObject("Exit").transform;
        exit.position = new Vector3(-3f, 1f, 2f);
        Frames(40);

        // Door A switches at once to the toilet camera at priority 15, swaps the normal view for
        // the inversed one and locks input.
        toilet.UseToiletDoorA(exit);
        Assert.True(toilet.ToiletCamera.enabled);
        Assert.Equal(15, toilet.ToiletCamera.m_Priority);
        Assert.True(toilet.InversedCameraView.enabled);
        Assert.False(toilet.NormalCameraView.enabled);
        Assert.True(InputManager.DeactiveInputs);
        // A (0.5, 0.2) offset on the model before the walk-in. After the booth the player is at
        // (0.5, 1, 0): the x offset moved onto the player, y stayed at 1, and the model is back at
        // local zero.
        behaviour.Anim.transform.localPosition = new Vector3(0.5f, 0.2f, 0f);
        Seconds(3.5f);
        Assert.NotEqual(0f, toilet.DoorA.localEulerAngles.y);
        Assert.Equal(Color.blue, arrow.color);

        // In the booth the camera turns around the toilet; the walk-in's root motion is kept on the player.
        Seconds(5.5f);
        Assert.Equal(180f, toilet.RotationCenter.eulerAngles.y, 1);
        Assert.Equal(9, toilet.ToiletCamera.m_Priority);
        Assert.Equal(new Vector3(0.5f, 1f, 0f), player.transform.position);
        Assert.Equal(Vector3.zero, behaviour.Anim.transform.localPosition);

        // Out through door B, walked to the exit; controls return when the walk ends.
        Seconds(4);
        Assert.False(toilet.ToiletCamera.enabled);
        Assert.Equal(270f, toilet.DoorB.localEulerAngles.y, 1);
        Assert.False(toilet.ColliderDoorB.enabled);
        Assert.Same(exit, toilet.MovePlayer.TargetPosition);
        Assert.True(InputManager.DeactiveInputs);
        // Placing the player on the exit ends the walk; within four seconds both input flags
        // clear.
        player.transform.position = new Vector3(-3f, 1f, 2f);
        Seconds(4);
        Assert.False(InputManager.DeactiveInputs);
        Assert.False(InputManager.DeactivateEffects);

        // A fall sends the player back to the nearest checkpoint; input stays locked a second after the respawn.
        BlockWorldCheckpointManager checkpoints = new GameObject("Checkpoints").AddComponent<BlockWorldCheckpointManager>();
        checkpoints.Player = player.AddComponent<Health>();
        checkpoints.Player.OnGetAlive = new UnityEngine.Events.UnityEvent();
        // Checkpoints at x -20, 0 and 30. From a fall at x 12, x 0 is nearest either by x alone
        // (12 vs 18 vs 32) or in 3D (about 33.2 vs 35.8 vs 44.5).
        foreach (float x in new[] { -20f, 0f, 30f })
        {
            checkpoints.Checkpoints.Add(new GameObject("CheckPoint").AddComponent<CheckPoint>());
            // [^1] is the checkpoint just added.
            checkpoints.Checkpoints[^1].transform.position = new Vector3(x, 1f, 0f);
        }
        Frames(1);
        player.transform.position = new Vector3(12f, -30f, 0f);
        // Kills the player and locks input at once. The loop waits up to 600 frames for the
        // respawn at (0, 1, 0).
        checkpoints.SetPlayerToCheckpoint();
        Assert.True(checkpoints.Player.Dead);
        Assert.True(InputManager.DeactiveInputs);
        int frames = 0;
        while (checkpoints.Player.Dead && frames++ < 600)
            Frames(1);
        Assert.Equal(new Vector3(0f, 1f, 0f), player.transform.position);
        Seconds(3);
        Assert.False(InputManager.DeactiveInputs);
    }

    /// <summary>
    /// Static so the scene builder, called by EngineHost, can hand its objects to the test.
    /// </summary>
    static LastSceneCamera ending;
    static LastSceneCycleChange cycle;
    static AudioSource music;

    /// <summary>Room Final Scene: three ending cameras, the night and day setups with the black panel, the "Audios" music.</summary>
    static void BuildEnding()
    {
        InventoryTests.MainCamera();
        ending = new GameObject("Cameras").AddComponent<LastSceneCamera>();
        ending.Cameras = new LastSceneCamera.RoomCamera[3];
        // Each camera lives 3 s moving up at speed 1, so camera 0 ends about 3 units up, as
        // asserted.
        for (int i = 0; i < 3; i++)
            ending.Cameras[i] = new LastSceneCamera.RoomCamera { Camera = PersistentScene.Child(ending.gameObject, "Camera" + i, false),
                LifeTime = 3f, MoveDirection = LastSceneCamera.Direction.Up, MoveSpeed = 1f, OnCameraChange = new UnityEngine.Events.UnityEvent() };
        cycle = new GameObject("Cycle").AddComponent<LastSceneCycleChange>();
        cycle.NightCycle = new GameObject("Night");
        cycle.DayCycle = new GameObject("Day");
        cycle.DayCycle.SetActive(false);
        // The day setup takes over after 4 s, and the black panel fades over 6 s.
        cycle.ChangeCycleAfterSeconds = 4f;
        cycle.fadeToBlackTime = 6f;
        cycle.BlackPanel = new GameObject("BlackPanel");
        cycle.BlackPanel.AddComponent<MeshRenderer>().material = new Material(Shader.Find("Standard"));
        GameObject audios = new GameObject("Audios");
        music = PersistentScene.Child(audios, "Music").AddComponent<AudioSource>();
        // A one-minute clip: 44100 × 60 samples at 44100 Hz.
        music.clip = AudioClip.Create("Ending", 44100 * 60, 1, 44100, false);
        music.Play();
        // The ending's looping ambience layers: more playing sources than the persistent canvas has children.
        for (int i = 0; i < 20; i++)
        {
            AudioSource layer = PersistentScene.Child(audios, "Ambience" + i).AddComponent<AudioSource>();
            layer.clip = music.clip;
            layer.loop = true;
            layer.Play();
        }
    }

    [Fact]
    public void TheEndingCutsBetweenItsCamerasTurnsNightToDayFadesToBlackAndPausingHoldsItsMusic()
    {
        // Cleared so the wait below ends only once this test's scene has been built; a static
        // field keeps its value between tests.
        ending = null;
        GameManagerScript gm = InventoryTests.InPlay();
        EngineHost.RegisterScene("Room Final Scene", BuildEnding);
        gm.LoadNewScene("Room Final Scene", 0f, 1f);
        int frames = 0;
        // Waits up to 900 frames for camera 1. Then camera 0 is off near y 3 and camera 2 is not
        // yet on.
        while ((ending == null || !ending.Cameras[1].Camera.activeSelf) && frames++ < 900)
            Frames(1);
        Assert.False(ending.Cameras[0].Camera.activeSelf);
        Assert.InRange(ending.Cameras[0].Camera.transform.position.y, 2.9f, 3.1f);
        Assert.False(ending.Cameras[2].Camera.activeSelf);

        // Pausing holds the ending music and every ambience layer; closing the menu plays them on.
        AudioSource[] sources = GameObject.Find("Audios").GetComponentsInChildren<AudioSource>();
        Assert.True(sources.Length > CanvasManager.Instance.transform.childCount);
        // The button is held for one frame and then released, as one press.
        EngineHost.SetButton("MenuOptions", true);
        Frames(1);
        EngineHost.SetButton("MenuOptions", false);
        Assert.True(CanvasManager.Instance.InGameMenuObj.activeSelf);
        Assert.All(sources, s => Assert.False(s.isPlaying));
        CanvasManager.Instance.Resume();
        Assert.All(sources, s => Assert.True(s.isPlaying));
        // The same through the cancel button.
        Frames(1);
        EngineHost.SetButton("MenuOptions", true);
        Frames(1);
        EngineHost.SetButton("MenuOptions", false);
        Frames(1);
        Assert.All(sources, s => Assert.False(s.isPlaying));
        // The standalone input module's cancel button closes the menu the same way Resume does.
        EngineHost.SetButton(gm.standaloneInputModule.cancelButton, true);
        Frames(1);
        EngineHost.SetButton(gm.standaloneInputModule.cancelButton, false);
        Assert.False(CanvasManager.Instance.InGameMenuObj.activeSelf);
        Assert.All(sources, s => Assert.True(s.isPlaying));

        // Eight seconds on, the last camera is on, day has replaced night and the panel alpha has
        // reached 1. Five more seconds still show camera 2, so the last camera stays.
        Seconds(8);
        Assert.True(ending.Cameras[2].Camera.activeSelf);
        Assert.False(ending.Cameras[1].Camera.activeSelf);
        Assert.False(cycle.NightCycle.activeSelf);
        Assert.True(cycle.DayCycle.activeSelf);
        Assert.True(cycle.BlackPanel.GetComponent<MeshRenderer>().materials[0].color.a >= 1f);
        Seconds(5);
        Assert.True(ending.Cameras[2].Camera.activeSelf);
    }
}
