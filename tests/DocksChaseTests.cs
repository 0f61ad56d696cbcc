/*
 * Exercises two docks hazards end to end: the lighthouse beams and the Toriningen chase. Both end
 * with the player's death and the respawn at the save point. DocksPlayer builds a still player
 * with everything the docks managers reach for. That means Health with its save point, a normal
 * and a mafura model each with an effect container, the whiteout cutscene and the mask, hamster,
 * flute and mafura controllers. Lighthouse builds a rotating light whose child trigger calls
 * CanSeePlayer through an EventTrigger when the player enters it. Each test wires a level manager
 * to these objects, lets game time run, and checks the state at the sighting, at the death and
 * after the respawn.
 */
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;
using Xunit;

public class DocksChaseTests : EngineTest
{
    static AudioTriggerSystem Sound(string name)
    {
        // Shares the audio trigger builder from the enemy and NPC tests, so sounds are made the
        // same way in both suites.
        return EnemyAndNpcTests.Sound<AudioTriggerSystem>(name);
    }

    /// <summary>A player model's EffectContainer holding the effect objects and the Hamster sphere.</summary>
    static void EffectContainer(GameObject model)
    {
        GameObject container = PersistentScene.Child(model, "EffectContainer");
        // The effect objects start inactive; only the Hamster sphere is active, carrying a
        // ShowAndHide.
        foreach (string name in new[] { "Knife", "Umbrella", "Temari", "Lantern", "Kokeshi", "Flute", "Hamsa" }) PersistentScene.Child(container, name, false);
        PersistentScene.Child(container, "Hamster").AddComponent<ShowAndHide>();
    }

    /// <summary>
    /// The docks player (PersistentScene launched), standing still: what the docks managers reach on it —
    /// Health with its save point, the mask and mafura controllers (the mafura one with both models and
    /// its whiteout cutscene) and the model's ledge climb.
    /// </summary>
    static PlayerBehaviour DocksPlayer(Vector3 at, Vector3 savePoint)
    {
        PlayerBehaviour player = PlayerMovementTests.Player(at);
        GameObject root = player.gameObject, model = root.transform.GetChild(0).gameObject;
        // Components added to an inactive GameObject in Unity don't get Awake until it is
        // activated. The root is therefore switched off here and back on once every reference is
        // wired.
        root.SetActive(false);
        root.AddComponent<Rigidbody>().isKinematic = true;
        Health health = root.AddComponent<Health>();
        // Given an empty event, so the field holds an event rather than none.
        health.OnGetAlive = new UnityEngine.Events.UnityEvent();
        health.SavePoint = new GameObject("SavePoint").transform;
        health.SavePoint.position = savePoint;
        model.AddComponent<LedgeClimb>().enabled = false;
        EffectContainer(model);
        GameObject scarfModel = PersistentScene.Child(root, "MafuraModel", false);
        EffectContainer(scarfModel);
        GameObject cutscene = PersistentScene.Child(root, "WhiteOutMiniCutscene", false);
        PersistentScene.Child(cutscene, "FadeCircle");
        PersistentScene.Child(cutscene, "FadeFull");
        // The whiteout director gets an empty timeline asset to play.
        cutscene.AddComponent<PlayableDirector>().playableAsset = ScriptableObject.CreateInstance<TimelineAsset>();
        root.AddComponent<UboaMaskController>();
        root.AddComponent<HamsterController>();
        root.AddComponent<FluteControl>();
        Mafurakontroller mafura = root.AddComponent<Mafurakontroller>();
        mafura.NormalMadotsuki = model;
        mafura.MafuraMadotsuki = scarfModel;
        root.SetActive(true);
        Frames(1);
        // After one frame with everything awake, the player's own behaviour is switched off so
        // nothing moves it; the tests set its position directly.
        player.enabled = false;
        return player;
    }

    static LightHouseLight Lighthouse(string name, DocksLightHouseManager docks, Transform player)
    {
        GameObject lamp = new GameObject(name);
        lamp.AddComponent<Light>().color = Color.white;
        // The light starts white and moves toward red over one second once it has seen the player;
        // the rotater turns it 90° a second about Y.
        LightHouseLight light = lamp.AddComponent<LightHouseLight>();
        light.docksManager = docks;
        light.playerTransform = player;
        light.foundSound = Sound(name + "Found");
        light.targetColor = Color.red;
        light.colorChangeTime = 1f;
        light.rotater = lamp.AddComponent<RotateObject>();
        light.rotater.rotateY = true;
        light.rotater.rotateSpeedY = 90f;
        // The beam: a long trigger ahead of the lamp that tells the light when the player is in it.
        GameObject beam = PersistentScene.Child(lamp, "Beam");
        BoxCollider box = beam.AddComponent<BoxCollider>();
        box.isTrigger = true;
        // With centre z 10 and depth 20 the beam runs from the lamp out to 20 units ahead along
        // its forward axis, 1 unit wide and 4 tall.
        box.center = new Vector3(0f, 0f, 10f);
        box.size = new Vector3(1f, 4f, 20f);
        // Entering the trigger with the player's object calls CanSeePlayer on this light.
        beam.AddComponent<EventTrigger>().eventCommands.Add(new MallTrigger
        {
            triggerScript = light, triggerMethod = "CanSeePlayer", startCondition = EventCondition.OnTriggerEnter, eventTrigger = player.gameObject
        });
        return light;
    }

    [Fact]
    public void TheLighthouseBeamFindsThePlayerWhoDiesAndRespawnsWithTheLightsSweepingAgain()
    {
        // The player stands 10 units along +x from the front lamp at the origin, inside the
        // 20-unit beam once it turns that way; the save point is at x -5.
        PlayerBehaviour player = DocksPlayer(new Vector3(10f, 1f, 0f), new Vector3(-5f, 1f, 0f));
        GameManagerScript gm = GameManagerScript.Instant;
        Mafurakontroller mafura = player.GetComponent<Mafurakontroller>();
        DocksLightHouseManager docks = new GameObject("LightHouseManager").AddComponent<DocksLightHouseManager>();
        GameObject[] sections = new GameObject[4];
        for (int i = 0; i < 4; i++) sections[i] = new GameObject("Section" + (i + 1));
        docks.section1 = sections[0];
        docks.section2 = sections[1];
        docks.section3 = sections[2];
        docks.section4 = sections[3];
        // HideFromStart leaves section 3 inactive while the other three stay active, as asserted
        // after the first frame.
        docks.showSection3 = ShowState.HideFromStart;
        docks.levelBox = new GameObject("Box");
        docks.levelBox.AddComponent<Rigidbody>().isKinematic = true;
        docks.cameraBehviour = new GameObject("Camera").AddComponent<CameraBehaviour>();
        docks.cameraBehviour.enabled = false;
        docks.waterSplashHandler = new GameObject("Water").AddComponent<WaterSplashHandler>();
        docks.explodeWoodSound = Sound("Wood");
        docks.PlayerMeshNormal = docks.PlayerEffectsGroupNormal = mafura.NormalMadotsuki.transform;
        docks.PlayerMeshMafura = docks.PlayerEffectsGroupMafura = mafura.MafuraMadotsuki.transform;
        docks.lightSound = new GameObject("LightSound").AddComponent<RotateObject>();
        docks.frontLight = Lighthouse("FrontLight", docks, player.transform);
        docks.backLight = Lighthouse("BackLight", docks, player.transform);
        // The back lamp sits 30 units along z. Its 1-unit-wide beam sweeping the same way passes
        // far from the player, so only the front light sees them.
        docks.backLight.transform.position = new Vector3(0f, 0f, 30f);
        Frames(1);
        Assert.True(gm.HasUnlockedEvent(DreamUnlockables.DocksEvent.DOCKS_START_LIGHTHOUSE));
        Assert.True(sections[0].activeSelf && sections[1].activeSelf && sections[3].activeSelf);
        Assert.False(sections[2].activeSelf);

        // The front beam sweeps round to the player (90° a second): it stops, turns red and points at them.
        Seconds(1.2f);
        LightHouseLight front = docks.frontLight;
        Assert.True(front.SawPlayer);
        Assert.False(docks.backLight.SawPlayer);
        Assert.False(front.rotater.rotateY);
        // Input is switched off as soon as the player is seen.
        Assert.True(InputManager.DeactiveInputs);
        Seconds(0.5f);
        Assert.False(player.Anim.gameObject.activeSelf);
        // A green channel below 0.5 shows the colour is on its way from white to red.
        Assert.True(front.GetComponent<Light>().color.g < 0.5f);
        Seconds(1f);
        // About 2.7 s in, the level marks the player dead.
        Assert.True(docks.PlayerDead);

        // Two seconds on the player loses its health, fades out and comes back at the save point.
        Seconds(5f);
        // Respawn undoes everything the sighting set: death flags, position, model, input, the
        // light's sighting, its rotation and its colour.
        Assert.False(docks.PlayerDead);
        Assert.False(player.GetComponent<Health>().Dead);
        Assert.Equal(new Vector3(-5f, 1f, 0f), player.transform.position);
        Assert.True(player.Anim.gameObject.activeSelf);
        Assert.False(InputManager.DeactiveInputs);
        Assert.False(front.SawPlayer);
        Assert.True(front.rotater.rotateY);
        Assert.Equal(Color.white, front.GetComponent<Light>().color);
    }
    [Fact]
    public void TheToriningenSeesThePlayerScreamsRunsThemDownAndTheDocksRespawnThemBoth()
    {
        // Starts at x 14, beyond the Toriningen's 10-unit distanceView from the origin.
        PlayerBehaviour player = DocksPlayer(new Vector3(14f, 1f, 0f), new Vector3(-5f, 1f, 0f));
        // Player and Toriningen both face +x, with the Toriningen at the lower x, so it closes in
        // from behind; the kill is then expected to be Kill_Behind.
        player.Anim.transform.rotation = Quaternion.Euler(0f, 90f, 0f);
        GameObject ground = PersistentScene.Child(null, "Pier");
        ground.layer = 9;
        // The pier box spans x -15 to 25 with its top at y 0.05, under the patrol, the chase and
        // the save point.
        ground.transform.position = new Vector3(5f, -0.45f, 0f);
        ground.AddComponent<BoxCollider>().size = new Vector3(40f, 1f, 4f);

        // The music object starts inactive and is activated only after both audio sources are
        // assigned.
        GameObject fader = PersistentScene.Child(null, "Music", false);
        SoundFader music = fader.AddComponent<SoundFader>();
        music.soundLeft = fader.AddComponent<AudioSource>();
        music.soundRight = fader.AddComponent<AudioSource>();
        fader.SetActive(true);
        RelativeCameraHandler cameras = new GameObject("Cameras").AddComponent<RelativeCameraHandler>();
        cameras.startCamera = new GameObject("Camera8").AddComponent<Camera>().gameObject.AddComponent<RelativePlayerCamera>();
        DocksManager docks = new GameObject("DocksManager").AddComponent<DocksManager>();
        docks.musicFader = music;
        docks.cameraHandler = cameras;
        docks.puzzleHandler = new GameObject("LiftPuzzle").AddComponent<PuzzleHandler>();
        // The lift puzzle handler gets a PuzzleBox child as its box.
        docks.puzzleHandler.puzzleBox = PersistentScene.Child(docks.puzzleHandler.gameObject, "PuzzleBox").transform;

        GameObject toriObj = new GameObject("Toriningen");
        toriObj.transform.rotation = Quaternion.Euler(0f, 90f, 0f);
        toriObj.AddComponent<Rigidbody>().isKinematic = true;
        ToriningenLogic tori = toriObj.AddComponent<ToriningenLogic>();
        tori.animator = toriObj.AddComponent<Animator>();
        tori.rb = toriObj.GetComponent<Rigidbody>();
        tori.player = player.transform;
        tori.levelManager = docks;
        tori.playerClimb = player.MyledgeClimb;
        tori.MafurakoController = player.GetComponent<Mafurakontroller>();
        tori.distanceView = 10f;
        tori.patrolSpeed = 1f;
        tori.chasingSpeed = 4f;
        tori.killSound = Sound("Kill");
        tori.idle02AnimSound = Sound("Idle02");
        tori.killAnimMesh = PersistentScene.Child(toriObj, "KillMesh", false);
        tori.killAnimBones = PersistentScene.Child(toriObj, "KillBones", false);
        tori.killBehindRbPrefab = new GameObject("BehindRagdoll");
        tori.killBehindRbPrefab.AddComponent<AddForce>();
        // The ragdoll prefab is instantiated at the Toriningen's own transform, which is why a
        // BehindRagdoll(Clone) is searched for after the kill.
        tori.rbInstantiatePos = toriObj.transform;
        tori.listeningArea = PersistentScene.Child(toriObj, "Listen").AddComponent<SphereCollider>();
        tori.listeningArea.isTrigger = true;
        GameObject view = PersistentScene.Child(toriObj, "View");
        tori.viewComp = view.transform;
        tori.viewTriggerBox = view.AddComponent<BoxCollider>();
        tori.viewTriggerBox.size = new Vector3(1f, 2f, 1f);
        // The view trigger and the walk capsule each carry a small component pointing back to the
        // logic, so their trigger events reach ToriningenLogic.
        view.AddComponent<ToriningenView>().logic = tori;
        GameObject walk = PersistentScene.Child(toriObj, "Walk");
        tori.walkComp = walk.transform;
        tori.catchTrigger = walk.AddComponent<CapsuleCollider>();
        tori.catchTrigger.isTrigger = true;
        tori.catchTrigger.height = 2f;
        walk.AddComponent<ToriningenWalk>().logic = tori;
        docks.toriningens.Add(tori);
        // Two frames let the managers and the Toriningen start before the start camera is stored
        // as the checkpoint camera used on respawn.
        Frames(2);
        docks.SetLastCheckPointCamera(cameras.CurrentActiveCamera);
        // Before any sighting the Toriningen is on its walking patrol.
        Assert.True(tori.walk && tori.animator.GetBool("Walk"));
        Assert.False(tori.Chase);

        // The player steps into its sight: it screams, then runs at them (the chase music fades in).
        player.transform.position = new Vector3(8f, 1f, 0f);
        Frames(2);
        Assert.True(tori.Chase);
        Assert.True(tori.animator.GetBool("Scream"));
        Seconds(2f);
        Assert.True(tori.running && tori.animator.GetBool("Run"));
        // While running, the catch capsule has a radius of 1.
        Assert.Equal(1f, tori.catchTrigger.radius);
        // Two seconds after the scream the right music source is at full volume, compared to two
        // decimals.
        Assert.Equal(1f, music.soundRight.volume, 2);

        // It catches the player from behind: the kill animation, the ragdoll and the level's death.
        Seconds(2f);
        Assert.True(tori.killing && docks.PlayerDead);
        Assert.True(tori.killAnimMesh.activeSelf);
        Assert.True(tori.animator.GetCurrentAnimatorStateInfo(0).IsName("Kill_Behind"));
        Assert.NotNull(GameObject.Find("BehindRagdoll(Clone)"));
        Assert.False(player.Anim.gameObject.activeSelf);
        // After the kill the chase music is lowered again.
        Assert.True(music.soundRight.volume < 1f);

        // Respawn: the player at the save point, the Toriningen put back at its start (x 0) and walking its patrol again.
        Seconds(5f);
        Assert.False(docks.PlayerDead);
        Assert.Equal(new Vector3(-5f, 1f, 0f), player.transform.position);
        Assert.True(player.Anim.gameObject.activeSelf);
        Assert.False(tori.killing || tori.Chase);
        Assert.False(tori.killAnimMesh.activeSelf);
        // The ragdoll spawned at the kill is gone after the respawn.
        Assert.Null(GameObject.Find("BehindRagdoll(Clone)"));
        // A lower bound of 0.5 requires the Toriningen to have moved forward again from its start
        // since the respawn.
        Assert.InRange(toriObj.transform.position.x, 0.5f, 2f);
        Assert.True(tori.animator.GetBool("Walk"));
    }
}
