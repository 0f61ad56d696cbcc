/*
 * These tests drive the player's effects through simulated input. Each scenario builds a grounded
 * player with the effects it needs and attaches the scene objects by hand. It then presses keys,
 * buttons or the mouse through EngineHost, advances whole frames or seconds, and asserts on
 * animator bools, object activity and the static InputManager gates. Because those gates are
 * static and shared between tests, Grounded reopens them before every scenario. Time is counted in
 * frames: Seconds converts at 60 frames per second and rounds up, so 0.8 s is 48 frames.
 */
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.PostProcessing;
using UnityEngine.Timeline;
using Xunit;

public class EffectsTests : EngineTest
{
    /// <summary>The player standing on the ground, with the effects obtained through GameManagerScript.AddEffect.</summary>
    static PlayerBehaviour Grounded(params string[] effects)
    {
        // The chained assignments set both latches to true before the gates are set to false. If
        // AllowReactivatingEffects were still false, the assignment of false to DeactivateEffects
        // would be refused, as InputTests shows.
        InputManager.AllowReenablingMovements = InputManager.AllowReactivatingEffects = true;
        InputManager.DisableMovements = InputManager.DeactivateEffects = false;
        PlayerBehaviour player = PlayerMovementTests.Player(new Vector3(0f, 1.1f, 0f), effects);
        // The ten frames run after the block exists, so every test starts with the player already
        // resting on it rather than falling.
        PlayerMovementTests.Block(0f, 0f, 40f);
        Frames(10);
        return player;
    }

    /// <summary>
    /// Returns the effect's animator bool as sampled while the input is held. It presses the named
    /// button when one is given and the key otherwise; every caller here passes a button.
    /// </summary>
    static bool Holding(PlayerBehaviour player, string effect, KeyCode key, string button)
    {
        if (button != null) EngineHost.SetButton(button, true); else EngineHost.SetKey(key, true);
        Frames(1);
        // The bool is read after a single frame, so the effect has to respond in the same frame
        // the press is seen.
        bool on = player.Anim.GetBool(effect);
        if (button != null) EngineHost.SetButton(button, false); else EngineHost.SetKey(key, false);
        // The release frame means the next Holding call starts from a released input and counts as
        // a fresh press.
        Frames(1);
        return on;
    }

    [Fact]
    public void EachObtainedEffectIsUsedWithItsKey()
    {
        PlayerBehaviour player = Grounded("Knife", "Umbrella", "Lantern", "Flute");
        // Grounded does not add FluteControl, so the test adds it and runs one frame to let it
        // start before any press.
        FluteControl flute = player.gameObject.AddComponent<FluteControl>();
        Frames(1);
        Assert.True(Holding(player, "Knife", KeyCode.None, "KeyboardF"));
        Assert.True(Holding(player, "Umbrella", KeyCode.None, "KeyboardD"));
        Assert.True(Holding(player, "Lantern", KeyCode.None, "KeyboardS"));

        // The flute is checked after two held frames. While it plays it also locks movement, and
        // releasing the button clears both the animator bool and DisableMovements within one
        // frame.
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
    public void FluteStoppedByDeactivatedEffectsLetsThePlayerMoveAgain()
    {
        PlayerBehaviour player = Grounded("Flute");
        player.gameObject.AddComponent<FluteControl>();
        Frames(1);
        EngineHost.SetButton("KeyboardR", true);
        Frames(2);
        Assert.True(InputManager.DisableMovements);

        // Deactivating effects mid-tune stops the flute within one frame even though the button is
        // still held.
        InputManager.DeactivateEffects = true;
        Frames(1);
        Assert.False(player.Anim.GetBool("Flute"));
        EngineHost.SetButton("KeyboardR", false);
        Frames(1);
        InputManager.DeactivateEffects = false;
        // Movement is checked only after effects are reactivated and two frames pass. This shows
        // that a flute stopped by deactivation still releases the movement lock it took.
        Frames(2);
        Assert.False(InputManager.DisableMovements);
    }

    [Fact]
    public void EffectsNotObtainedOrDeactivatedDoNothing()
    {
        // Only the Lantern is obtained, so the Knife and Umbrella buttons leave their bools false.
        // Deactivating effects then blocks even the obtained one, and clearing the gate restores
        // it.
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
        // The sphere starts inactive, and the ShowAndHide on the "Sphere" child is pointed at it,
        // so sphere.activeSelf reveals when the Hamsa shows and hides it.
        GameObject sphere = PersistentScene.Child(player.gameObject, "HamsaSphere", false);
        ShowAndHide showHide = PersistentScene.Child(player.gameObject, "Sphere").AddComponent<ShowAndHide>();
        showHide.targetObj = sphere;
        HamsterController hamsa = player.gameObject.AddComponent<HamsterController>();
        hamsa.playerAnimator = player.Anim;
        hamsa.hamsterSphere = showHide;
        Frames(1);

        // A one-frame press locks movement. The sphere is visible 0.8 s (48 frames) after release,
        // and another second (60 frames) later it is hidden again with movement unlocked.
        EngineHost.SetButton("KeyboardA", true);
        Frames(1);
        Assert.True(InputManager.DisableMovements);
        EngineHost.SetButton("KeyboardA", false);
        Seconds(0.8f);
        Assert.True(sphere.activeSelf);
        Seconds(1f);
        Assert.False(sphere.activeSelf || InputManager.DisableMovements);
    }

    [Fact]
    public void TheTemariAimedAndReleasedTeleportsThePlayerWhereTheBallLands()
    {
        PlayerBehaviour player = Grounded("Temari");
        // This second block, at x -18, is where the thrown ball is expected to land and where the
        // player must end up.
        PlayerMovementTests.Block(-18f, 5f, 12f);
        GameObject model = player.Anim.gameObject;
        model.AddComponent<LookAtIk>();
        // Registers a "Temari" state on layer 1 so that the Play call on layer 1 below has a state
        // to enter.
        player.Anim.AddState("Temari", 0.5f, false, 1);
        GameObject hand = PersistentScene.Child(model, "Hand");
        hand.transform.localPosition = new Vector3(-0.8f, 0.5f, 0f);
        GameObject ball = PersistentScene.Child(hand, "Temari", false);
        ball.AddComponent<SphereCollider>().radius = 0.2f;
        ball.AddComponent<Rigidbody>().isKinematic = true;
        ball.AddComponent<MeshRenderer>().material = new Material(Shader.Find("Standard"));
        PersistentScene.Child(ball, "Glow").AddComponent<Light>();

        // Builds the named children under TeleportEffect. TeleportHaloEnd is read back at the end
        // to check that the end halo was moved to the player's landing x.
        GameObject teleport = new GameObject("TeleportEffect");
        GameObject parts = PersistentScene.Child(teleport, "Parts");
        foreach (string name in new[] { "PartEnd", "PartStart", "Light", "Particles" }) PersistentScene.Child(parts, name);
        foreach (string name in new[] { "TeleportHalo", "TeleportHaloEnd" })
        {
            GameObject halo = PersistentScene.Child(teleport, name);
            halo.AddComponent<Light>();
            PersistentScene.Child(halo, "Spot").AddComponent<Light>();
        }
        Teleport effect = teleport.AddComponent<Teleport>();
        effect.Player = player.transform;
        effect.ParticleLight = parts.transform.Find("Light").gameObject.AddComponent<Light>();
        effect.BodyParts = new Renderer[] { model.AddComponent<SkinnedMeshRenderer>() };
        effect.BodyParts[0].material = new Material(Shader.Find("Standard"));

        GameObject arcObject = PersistentScene.Child(player.gameObject, "TemariArc", false);
        arcObject.AddComponent<LineRenderer>();
        TemariArcRender arc = arcObject.AddComponent<TemariArcRender>();
        arc.HandPosition = arc.StartThrow = hand.transform;
        arc.Start = ball.transform;
        TemariBehaviuor temari = ball.AddComponent<TemariBehaviuor>();
        temari.TeleportEffect = teleport;
        temari.HandPosition = hand.transform;
        temari.Arc = arc;
        // The arc and the ball are activated only after all their fields are assigned, so their
        // startup sees a complete setup.
        arcObject.SetActive(true);
        ball.SetActive(true);
        Frames(1);

        // Holding the right mouse button while the Temari state plays aims the throw. After 0.6 s
        // (36 frames) the arc line has been drawn with 101 points.
        EngineHost.SetMouseButton(1, true);
        player.Anim.Play("Temari", 1);
        Seconds(0.6f);
        Assert.Equal(101, arcObject.GetComponent<LineRenderer>().positionCount);
        // On release the ball leaves the hand (its parent becomes null) and TemariOn turns off
        // until the teleport finishes.
        EngineHost.SetMouseButton(1, false);
        Frames(1);
        Assert.Null(ball.transform.parent);
        Assert.False(player.TemariOn);
        // After 1.9 s (114 frames) the player has been moved to x between -21 and -17 and y 6 to
        // one decimal, with the end halo at the same x. The ball is hidden and back under the
        // hand, and TemariOn is restored.
        Seconds(1.9f);
        Assert.InRange(player.transform.position.x, -21f, -17f);
        Assert.Equal(6f, player.transform.position.y, 1);
        Assert.Equal(player.transform.position.x, teleport.transform.Find("TeleportHaloEnd").position.x, 2);
        Assert.False(ball.activeSelf);
        Assert.Same(hand.transform, ball.transform.parent);
        Assert.True(player.TemariOn);
    }

    /// <summary>A player model's EffectContainer holding the effect objects and the Hamster sphere.</summary>
    static void EffectContainer(GameObject model)
    {
        GameObject container = PersistentScene.Child(model, "EffectContainer");
        foreach (string name in new[] { "Knife", "Umbrella", "Temari", "Lantern", "Kokeshi", "Flute", "Hamsa" }) PersistentScene.Child(container, name, false);
        PersistentScene.Child(container, "Hamster").AddComponent<ShowAndHide>();
    }

    [Fact]
    public void TheMafuraKeyPlaysTheWhiteoutWhoseSwapChangesThePlayerModelAndBack()
    {
        PlayerBehaviour player = Grounded("Mafura");
        GameObject root = player.gameObject, normal = player.Anim.gameObject;
        GameObject camera = new GameObject("Main Camera");
        // The tag makes this the main camera. During the whiteout the fade circle is reparented to
        // it, which the loop checks.
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        GameObject scarfModel = PersistentScene.Child(root, "MafuraModel", false);
        scarfModel.AddComponent<Animator>().Play("MovingLocomotion");
        EffectContainer(normal);
        EffectContainer(scarfModel);
        GameObject cutscene = PersistentScene.Child(root, "WhiteOutMiniCutscene", false);
        Transform fade = PersistentScene.Child(cutscene, "FadeCircle").AddComponent<SpriteRenderer>().transform;
        PersistentScene.Child(cutscene, "FadeFull").AddComponent<SpriteRenderer>();
        TimelineAsset timeline = ScriptableObject.CreateInstance<TimelineAsset>();
        // The timeline has four empty animation tracks and a duration of 1.5 s, which matches the
        // 1.5 s wait before the cutscene is checked as closed.
        for (int i = 0; i < 4; i++) timeline.CreateTrack<AnimationTrack>("Track" + i);
        timeline.duration = 1.5;
        PlayableDirector director = cutscene.AddComponent<PlayableDirector>();
        director.playableAsset = timeline;
        // Unity delays Awake and OnEnable of components added to an inactive object until it is
        // activated. Deactivating the root first lets Mafurakontroller start with both model
        // fields already set.
        root.SetActive(false);
        root.AddComponent<HamsterController>();
        root.AddComponent<FluteControl>();
        Mafurakontroller mafura = root.AddComponent<Mafurakontroller>();
        mafura.NormalMadotsuki = normal;
        mafura.MafuraMadotsuki = scarfModel;
        root.SetActive(true);
        Frames(2);

        // The first W press puts the scarf on and the second takes it off. Each pass checks the
        // flag, that the cutscene is active and playing with the fade circle under the camera,
        // that after the swap player.Anim belongs to the now-active model, and that after 90
        // frames the cutscene has closed and the circle is back under it.
        foreach (bool wearing in new[] { true, false })
        {
            EngineHost.SetKey(KeyCode.W, true);
            Frames(1);
            EngineHost.SetKey(KeyCode.W, false);
            Assert.Equal(wearing, Mafurakontroller.mafuraIsOn);
            Assert.True(cutscene.activeSelf && director.state == PlayState.Playing && fade.parent == camera.transform);
            mafura.SwapModels(); // the whiteout timeline's signal
            Assert.Same((wearing ? scarfModel : normal).GetComponent<Animator>(), player.Anim);
            Assert.True(scarfModel.activeSelf == wearing && normal.activeSelf != wearing);
            Seconds(1.5f);
            Assert.False(cutscene.activeSelf);
            Assert.Same(cutscene.transform, fade.parent);
        }
    }

    [Fact]
    public void HoldingTheMaskSlowsThePlayerDarkensTheScreenAndScaresTheEyesUntilReleased()
    {
        PlayerBehaviour player = Grounded("UboaMask");
        PostProcessingBehaviour post = InventoryTests.MainCamera().GetComponent<PostProcessingBehaviour>();
        // The level's post-processing profile is kept so the test can check that it is put back
        // when the mask comes off.
        PostProcessingProfile level = post.profile;
        PostProcessingProfile maskProfile = BrightnessManager.Instance.UboaMaskPostProcessing = ScriptableObject.CreateInstance<PostProcessingProfile>();
        GameObject maskObject = PersistentScene.Child(player.gameObject, "UboaMask", false);
        SphereCollider reach = maskObject.AddComponent<SphereCollider>();
        reach.isTrigger = true;
        // The trigger radius is 3. The eye starts at x 10, outside it, and is later moved to x 2,
        // inside it.
        reach.radius = 3f;
        AudioSource evil = maskObject.AddComponent<AudioSource>();
        GameObject whiteout = PersistentScene.Child(maskObject, "WhiteOutMiniCutscene", false);
        whiteout.AddComponent<PlayableDirector>().playableAsset = ScriptableObject.CreateInstance<TimelineAsset>();
        PersistentScene.Child(whiteout, "FadeCircle");
        PersistentScene.Child(whiteout, "FadeFull");
        UboaMaskController mask = maskObject.AddComponent<UboaMaskController>();
        mask.EvilSoundsClip = ScriptableObject.CreateInstance<ScriptableAudioClip>();
        // 44100 mono samples at 44100 Hz make a one-second clip for the looping evil sound.
        mask.EvilSoundsClip.Clip = AudioClip.Create("Evil", 44100, 1, 44100, false);
        // The test wires the mask's own methods to its trigger-enter and remove-mask events, so
        // eyes inside the reach are scared and then restored on release.
        mask.EventOnTriggerEnter.AddListener(mask.MakeEyesRunAway);
        mask.EventOnRemoveMask.AddListener(mask.RestoreEyesBehaviour);
        maskObject.SetActive(true);
        GameObject eye = new GameObject("Eye");
        eye.transform.position = new Vector3(10f, 1f, 0f);
        eye.AddComponent<BoxCollider>();
        StateController eyeAi = eye.AddComponent<StateController>();
        GameManagerScript.Instant.CurrentGameSettings.MusicVolume = 0.8f;
        Frames(2);

        // Two frames after C is held, speed is 4.5 × 0.85 = 3.825, the evil sound loops, and music
        // drops from 0.8 to 0.4. The mixer stores that in decibels, hence the LinearToDecibel
        // comparison.
        EngineHost.SetKey(KeyCode.C, true);
        Frames(2);
        Assert.True(mask.MaskIsOn && player.Anim.GetBool("Mask"));
        Assert.Equal(4.5f * 0.85f, player.moveSpeed, 4);
        Assert.True(evil.isPlaying && evil.loop);
        GameManagerScript.Instant.Mixer.GetFloat("MusicVol", out float music);
        Assert.Equal(GameManagerScript.LinearToDecibel(0.4f), music, 3);
        Assert.Same(maskProfile, post.profile);
        Assert.True(GameManagerScript.Instant.UboaVignette.gameObject.activeSelf);
        eye.transform.position = new Vector3(2f, 1f, 0f);
        Frames(2);
        Assert.True(eyeAi.InvertDriection);

        // Two frames after release, every change is undone: the speed is back to 4.5, the level
        // profile and 0.8 music volume return, the vignette is off, and the eye is no longer
        // inverted.
        EngineHost.SetKey(KeyCode.C, false);
        Frames(2);
        Assert.False(mask.MaskIsOn || evil.isPlaying || eyeAi.InvertDriection);
        Assert.Equal(4.5f, player.moveSpeed);
        Assert.Same(level, post.profile);
        GameManagerScript.Instant.Mixer.GetFloat("MusicVol", out music);
        Assert.Equal(GameManagerScript.LinearToDecibel(0.8f), music, 3);
        Assert.False(GameManagerScript.Instant.UboaVignette.gameObject.activeSelf);
    }

    [Fact]
    public void MafurakoHelpShowsTheCurrentMafurakoCameraBehindFadesUntilAnyInput()
    {
        GameManagerScript gm = InputTests.Launch();
        Frames(5);
        MafurakoManager manager = new GameObject("MafurakoManager").AddComponent<MafurakoManager>();
        // The manager holds one instance and one camera, so help uses index 0.
        manager.MafurakoInstances.Add(PersistentScene.Child(manager.gameObject, "Mafurako0"));
        manager.MafurakoCameras.Add(PersistentScene.Child(manager.gameObject, "MafurakoCam0"));
        MafurakoHelp help = new GameObject("MafurakoHelp").AddComponent<MafurakoHelp>();
        help.MafuManager = manager;
        help.PlayerCamera = new GameObject("PlayerCamera");
        help.MafurakoScreenFader = ScriptableObject.CreateInstance<FadeScreenBoolean>();
        help.MafurakoScreenFader.Speed = 4f;
        Frames(2);

        // Two seconds after GetHelp, the fade has finished: the Mafurako camera is on, the player
        // camera is off, and inputs and effects are both deactivated.
        help.GetHelp();
        Seconds(2f);
        Assert.True(manager.MafurakoCameras[0].activeSelf && InputManager.DeactiveInputs && InputManager.DeactivateEffects);
        Assert.False(help.PlayerCamera.activeSelf || gm.IsFading);
        // Pressing E, as any input would, ends the help. Two seconds later the player camera is
        // back and every InputManager gate, DisableMovements included, is clear.
        EngineHost.SetKey(KeyCode.E, true);
        Frames(1);
        EngineHost.SetKey(KeyCode.E, false);
        Seconds(2f);
        Assert.True(help.PlayerCamera.activeSelf);
        Assert.False(manager.MafurakoCameras[0].activeSelf || InputManager.DeactiveInputs || InputManager.DeactivateEffects || InputManager.DisableMovements);
    }

    [Fact]
    public void TheKnifeAlternatesItsTwoStabSounds()
    {
        GameObject hand = new GameObject("Knife");
        hand.AddComponent<BoxCollider>().isTrigger = true;
        Knife knife = hand.AddComponent<Knife>();
        knife.handAudioSource = hand.AddComponent<AudioSource>();
        // Each stab clip is 4410 samples at 44100 Hz, a tenth of a second, and is named so the
        // clip played can be read back.
        knife.StabSound1 = AudioClip.Create("Stab1", 4410, 1, 44100, false);
        knife.StabSound2 = AudioClip.Create("Stab2", 4410, 1, 44100, false);
        knife.BloodParticle = new GameObject("Blood");
        GameObject npc = new GameObject("Npc");
        npc.tag = "CanBeStabbed";
        // The NPC starts at x 10, away from the knife's trigger at the origin.
        npc.transform.position = new Vector3(10f, 0f, 0f);
        npc.AddComponent<BoxCollider>();
        Frames(1);

        // Moves the NPC onto the knife for two frames and then away, waits half a second, and
        // returns the name of the clip last given to the hand's source. The three calls show the
        // sounds alternating, starting with the first.
        string Stab()
        {
            npc.transform.position = Vector3.zero;
            Frames(2);
            npc.transform.position = new Vector3(10f, 0f, 0f);
            Seconds(0.5f);
            return knife.handAudioSource.clip.name;
        }
        Assert.Equal("Stab1", Stab());
        Assert.Equal("Stab2", Stab());
        Assert.Equal("Stab1", Stab());
    }
}
