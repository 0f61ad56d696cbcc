/*
 * Drives the trigger, audio, animation and footprint components through the test engine host. Each
 * test builds GameObjects with colliders, components and assets in code, moves a body or presses
 * an input, advances frames or seconds, and checks the visible effect. Bodies made by Body pair
 * trigger boxes with kinematic rigidbodies so that Unity raises trigger events between them.
 * Objects whose fields must be set before their startup code runs are created inactive and
 * activated afterwards. Some tests launch the persistent scene for the GameManagerScript they use
 * to record unlocks or load scenes.
 */
using System.Collections.Generic;
using TriggerSystem;
using UnityEngine;
using UnityEngine.Events;
using Xunit;

public class TriggerAudioTests : EngineTest
{
    /// <summary>
    /// Makes a unit box at the given position. A non-trigger body also gets a kinematic Rigidbody,
    /// because Unity only reports trigger contacts when at least one of the two colliders has a
    /// rigidbody, and kinematic keeps it from falling under physics.
    /// </summary>
    static GameObject Body(string name, Vector3 pos, bool trigger)
    {
        GameObject go = new GameObject(name);
        go.transform.position = pos;
        go.AddComponent<BoxCollider>().isTrigger = trigger;
        if (!trigger)
            go.AddComponent<Rigidbody>().isKinematic = true;
        return go;
    }

    /// <summary>
    /// The prompt is a template: the test later looks for a "(Clone)" of it, so the trigger is
    /// expected to instantiate it rather than show this object.
    /// </summary>
    static GameObject Prompt()
    {
        GameObject prompt = new GameObject("Prompt");
        PersistentScene.Child(prompt, "ShowBtmKeyboard", false);
        PersistentScene.Child(prompt, "ShowBtmPS4", false);
        return prompt;
    }

    [Fact]
    public void ActiveTriggerShowsItsPromptAndRunsItsEntriesOnInteract()
    {
        GameManagerScript gm = PersistentScene.Launch();
        Frames(10);
        GameObject gate = new GameObject("Gate");
        // The gate starts inactive, so its activation by the first entry can be seen.
        gate.SetActive(false);
        Animator anim = new GameObject("Npc").AddComponent<Animator>();
        anim.AddParameter("Open", AnimatorControllerParameterType.Bool);
        int raised = 0;
        UnityEvent ev = new UnityEvent();
        ev.AddListener(() => raised++);

        // Five entries of different types sit on one trigger; a single interaction is expected to
        // run each of them once.
        ActiveTrigger at = Body("Trigger", Vector3.zero, true).AddComponent<ActiveTrigger>();
        at.Button = Prompt();
        at.triggerObjects = new[]
        {
            new Trigger { _Type = Trigger.DataType.GameObjectActiavtion, Selected = gate, Active = true },
            new Trigger { _Type = Trigger.DataType.SetLayer, Selected = gate, NewLayer = 9 },
            new Trigger { _Type = Trigger.DataType.SetAnimatorParameters, TargetAnimator = anim, Animator_ParameterType = Trigger.AnimatorTypes.Animator_Boolean, Animator_ParameterName = "Open", Animator_Bool = true },
            new Trigger { _Type = Trigger.DataType.UnlockEvent, LevelEventType = DreamUnlockables.DreamLevel.SCHOOL_LEVEL_UNLOCKS, SchoolEventType = DreamUnlockables.SchoolEvent.SCHOOL_MONOE_RAIN },
            new Trigger { _Type = Trigger.DataType.UnityEvents, MyUnityEvents = new[] { ev } },
        };
        // The player box at x 0.2 overlaps the unit trigger at the origin, so after a few physics
        // frames the prompt should appear, yet no entry runs before the interact button.
        Body("Player", new Vector3(0.2f, 0f, 0f), false);
        Frames(3);

        Assert.NotNull(GameObject.Find("Prompt(Clone)"));
        Assert.False(gate.activeSelf);

        // KeyboardE is the interact input; afterwards every entry has run and the prompt clone is
        // expected to be gone.
        EngineHost.SetButton("KeyboardE", true);
        Frames(2);

        Assert.True(gate.activeSelf);
        Assert.Equal(9, gate.layer);
        Assert.True(anim.GetBool("Open"));
        Assert.True(gm.HasUnlockedEvent(DreamUnlockables.SchoolEvent.SCHOOL_MONOE_RAIN));
        Assert.Equal(1, raised);
        Assert.Null(GameObject.Find("Prompt(Clone)"));
    }

    /// <summary>
    /// Minimal receiver whose Hit method is called by name from trigger and animation components;
    /// Hits counts the calls.
    /// </summary>
    public class Target : MonoBehaviour
    {
        public int Hits;
        public void Hit() { Hits++; }
    }

    [Fact]
    public void EventTriggerSystemRunsItsCommandsOnTheirConditions()
    {
        Target target = new GameObject("Target").AddComponent<Target>();
        GameObject player = Body("Player", new Vector3(5f, 0f, 0f), false);
        EventTriggerSystem ets = Body("Zone", Vector3.zero, true).AddComponent<EventTriggerSystem>();
        // Two commands on one target: one runs when the named player enters the zone, the other
        // only when ExecuteOnCall is invoked.
        ets.eventCommands = new List<MallTrigger>
        {
            new MallTrigger { triggerScript = target, triggerMethod = "Hit", startCondition = EventCondition.OnTriggerEnter, eventTrigger = player },
            new MallTrigger { triggerScript = target, triggerMethod = "Hit", startCondition = EventCondition.OnCall },
        };
        Frames(2);
        Assert.Equal(0, target.Hits);

        // The player starts at x 5, clear of the zone, so nothing fires during the first frames; x
        // 0.3 puts it inside.
        player.transform.position = new Vector3(0.3f, 0f, 0f);
        Frames(2);
        Assert.Equal(1, target.Hits);
        Assert.Same(player, ets.CurrentTriggerObj);

        // ExecuteOnCall raises Hits by exactly one, so only one of the two commands runs on the
        // call.
        ets.ExecuteOnCall();
        Frames(1);
        Assert.Equal(2, target.Hits);

        // A stranger entering is not the command's eventTrigger.
        Body("Crate", new Vector3(-0.3f, 0f, 0f), false);
        Frames(2);
        Assert.Equal(2, target.Hits);
    }

    [Fact]
    public void AudioManagerPlaysStopsAndCrossFadesByName()
    {
        PersistentScene.Launch();
        Frames(10);
        AudioManager am = AudioManager.AudioManagerInstant;
        am.StopAll();
        am.skipNextSound = false;

        am.Play("Jellyfish");
        Assert.True(am.IsPlaying("Jellyfish"));
        // ButtonPressed is silenced before it starts, so after the cross fade its 0.5 volume can
        // only come from the fade, while Jellyfish is expected at 0.
        am.ChangeVolume("ButtonPressed", 0f);
        am.Play("ButtonPressed");
        am.StartCoroutine(am.CrossFade("Jellyfish", "ButtonPressed", 1f, 0.5f));
        Seconds(3f);
        Assert.Equal(0f, am.GetVolume("Jellyfish"));
        Assert.Equal(0.5f, am.GetVolume("ButtonPressed"), 2);

        am.StopAll();
        Assert.False(am.IsPlaying("ButtonPressed"));

        // DontPlayNewSounds holds every new sound back.
        am.DontPlayNewSounds = true;
        am.Play("Jellyfish");
        Assert.False(am.IsPlaying("Jellyfish"));
    }

    [Fact]
    public void AudioTriggerSystemFadesInStopsLaterAndForceStops()
    {
        AudioTriggerSystem ats = new GameObject("Speaker").AddComponent<AudioTriggerSystem>();
        // 44100 * 10 samples at 44100 Hz mono make a ten-second clip, long enough to still be
        // playing through every wait below.
        ats.audioFile = AudioClip.Create("Hum", 44100 * 10, 1, 44100, false);
        ats.loop = true;
        ats.volume = 0.8f;
        ats.stopInstant = true;

        // Play starts the source at volume 0 and fades it in; after 1.5 seconds it is expected
        // within 0.1 of the 0.8 target.
        ats.Play();
        Assert.True(ats.IsPlaying);
        Assert.Equal(0f, ats.targetSource.volume);
        Seconds(1.5f);
        Assert.Equal(0.8f, ats.targetSource.volume, 1);

        // With stopInstant on, StopDelayed(1) keeps the source playing for the first half second
        // and has it stopped by 1.5 seconds.
        ats.StopDelayed(1f);
        Seconds(0.5f);
        Assert.True(ats.IsPlaying);
        Seconds(1f);
        Assert.False(ats.IsPlaying);

        // PlayMute plays at volume 0; ForceStop is expected to stop at once even with stopInstant
        // cleared.
        ats.PlayMute();
        Frames(2);
        Assert.True(ats.IsPlaying);
        Assert.Equal(0f, ats.targetSource.volume);
        ats.stopInstant = false;
        ats.ForceStop();
        Assert.False(ats.IsPlaying);
    }

    [Fact]
    public void AudioTriggerSystemStoppedDuringItsFadeInFadesOutAndStops()
    {
        AudioTriggerSystem ats = new GameObject("Speaker").AddComponent<AudioTriggerSystem>();
        ats.audioFile = AudioClip.Create("Hum", 44100 * 10, 1, 44100, false);
        ats.loop = true;
        ats.volume = 0.8f;

        ats.Play();
        Seconds(0.3f);
        Assert.True(ats.IsPlaying);
        // Stopped 0.3 seconds into its fade in, the source is expected to fade out from wherever
        // it got and stop within two seconds, ending at volume 0 or below.
        ats.Stop();
        Seconds(2f);
        Assert.False(ats.IsPlaying);
        Assert.True(ats.targetSource.volume <= 0f);
    }

    [Fact]
    public void AnimatorTriggerSystemPlaysItsEntriesThenFiresItsAfterAnimEvents()
    {
        // Idle is the default state. Open lasts 0.5 seconds, so its after-anim event is due before
        // the one-second wait ends.
        Animator anim = new GameObject("Door").AddComponent<Animator>();
        anim.AddState("Idle", 1f, true);
        anim.AddState("Open", 0.5f);
        anim.AddParameter("Speed", AnimatorControllerParameterType.Float);
        AudioTriggerSystem creak = anim.gameObject.AddComponent<AudioTriggerSystem>();
        creak.audioFile = AudioClip.Create("Creak", 44100, 1, 44100, false);
        int after = 0;
        UnityEvent done = new UnityEvent();
        done.AddListener(() => after++);

        AnimatorTriggerSystem ats = anim.gameObject.AddComponent<AnimatorTriggerSystem>();
        AnimationTriggerClass play = new AnimationTriggerClass
        {
            classType = AnimationClassType.PlayAnimation, animator = anim, animatorStateName = "Open",
            audio = new List<AudioTriggerSystem> { creak },
            triggerMethodsAfterAnim = new List<EventTriggerMethod> { new EventTriggerMethod { triggerEvent = done } },
        };
        // The ramp entry increases the Speed float at speed 2 up to maxFloatValue 2; the test only
        // checks that it reaches at least 2.
        AnimationTriggerClass ramp = new AnimationTriggerClass
        {
            classType = AnimationClassType.ChangeParameter, animator = anim, parameterName = "Speed",
            parameterType = ParameterType.Float, changeType = ParameterChangeType.Increase, maxFloatValue = 2f, speed = 2f,
        };
        ats.animatorTriggerList = new List<AnimationTriggerClass> { play, ramp };
        Frames(1);

        // PlayAllAnimations runs both entries: the Open state with its creak sound, and the Speed
        // ramp. The after-anim event must wait until Open has finished.
        ats.PlayAllAnimations();
        Frames(2);
        Assert.True(anim.GetCurrentAnimatorStateInfo(0).IsName("Open"));
        Assert.True(creak.IsPlaying);
        Assert.Equal(0, after);
        Seconds(1f);
        Assert.Equal(1, after);
        Assert.True(anim.GetFloat("Speed") >= 2f);
    }

    [Fact]
    public void AnimationGroupPlaysItsBundlesInTurnWithTheirSoundsAndCalls()
    {
        Animator anim = new GameObject("Dancer").AddComponent<Animator>();
        anim.AddState("Idle", 1f, true);
        anim.AddState("Wave", 0.5f);
        anim.AddState("Bow", 1f);
        // The Bow state carries a behaviour that sets this shared boolean part way through the
        // state.
        ScriptableBoolean bowed = ScriptableObject.CreateInstance<ScriptableBoolean>();
        anim.AddBehaviour<SetScriptableBooleanAtTimeAnimator>("Bow").BooleanToSet = bowed;
        Target target = anim.gameObject.AddComponent<Target>();
        AudioTrigger chime = anim.gameObject.AddComponent<AudioTrigger>();
        chime.audioFile = AudioClip.Create("Chime", 44100, 1, 44100, false);

        AnimationGroup group = anim.gameObject.AddComponent<AnimationGroup>();
        group.animator = anim;
        // Wave's bundle: the chime is due 0.2 seconds into the state, Hit is called as the bundle
        // starts, and Hit is called again after the animation.
        AnimationClass wave = new AnimationClass { animatorStateName = "Wave" };
        wave.audio.Add(chime);
        wave.playSoundTime.Add(0.2f);
        wave.targetScript.Add(target);          // its delay is padded by Init
        wave.methodName.Add("Hit");
        wave.targetScriptAfterAnim.Add(target);
        wave.methodNameAfterAnim.Add("Hit");
        // The second bundle waits for the first one's animation to end before playing Bow.
        group.animations = new List<AnimationClass> { wave, new AnimationClass { animatorStateName = "Bow", waitForAnim = true } };
        Frames(1);

        group.PlayAllAnimations();
        Frames(2);
        Assert.True(anim.GetCurrentAnimatorStateInfo(0).IsName("Wave"));
        // Two frames in, Wave is playing and its start call has run, but the chime is not yet due.
        Assert.Equal(1, target.Hits);
        Assert.False(chime.targetSource.isPlaying);
        Seconds(0.2f);
        Assert.True(chime.targetSource.isPlaying);
        Assert.True(anim.GetCurrentAnimatorStateInfo(0).IsName("Wave"));

        // Bow waits for Wave's end; the state's behaviour sets the shared flag halfway through it.
        Seconds(0.4f);
        // About 0.6 seconds after Wave began, its 0.5-second length has passed, so Bow has begun
        // but its flag is not yet set.
        Assert.True(anim.GetCurrentAnimatorStateInfo(0).IsName("Bow"));
        Assert.False(bowed.BoolValue);
        // 1.1 seconds more covers Bow's one-second length, so the flag is set, read here through
        // its BaseType Value, and Wave's after-anim Hit has brought Hits to 2.
        Seconds(1.1f);
        Assert.True((bool)((BaseType)bowed).Value);
        Assert.Equal(2, target.Hits);

        // PlayAnimation(index) plays that bundle alone; the default -1 plays none.
        group.PlayAnimation();
        group.PlayAnimation(0);
        Frames(2);
        Assert.True(anim.GetCurrentAnimatorStateInfo(0).IsName("Wave"));
        // Only the bundle at index 0 ran, and two frames in only its start call has added a Hit.
        Assert.Equal(3, target.Hits);
    }

    [Fact]
    public void TwoTriggersShareTheOnaTimerThroughOneScriptableFloat()
    {
        GameManagerScript gm = PersistentScene.Launch();
        Frames(10);
        // The two triggers share state only through this asset; the 99 left in it must be cleared
        // when the start trigger starts up.
        ScriptableFloat enterTime = ScriptableObject.CreateInstance<ScriptableFloat>();
        enterTime.MyValue = 99f;            // left over in the asset from an earlier run
        ScriptableFloat maxTime = ScriptableObject.CreateInstance<ScriptableFloat>();
        maxTime.MyValue = 2f;
        GameObject ona = new GameObject("Ona");
        // Start at x 0 and end at x 10 are far enough apart that a unit player box touches only
        // one at a time.
        GameObject start = Body("Start", Vector3.zero, true), end = Body("End", new Vector3(10f, 0f, 0f), true);
        start.SetActive(false);
        end.SetActive(false);
        start.AddComponent<OnaEvent_EnterTrigger>().Ona_enter_time = enterTime;
        OnaEvent_ExitTrigger exit = end.AddComponent<OnaEvent_ExitTrigger>();
        exit.Ona = ona;
        exit.Ona_enter_time = enterTime;
        exit.Ona_max_time = maxTime;
        start.SetActive(true);
        end.SetActive(true);
        Assert.Equal(0f, enterTime.MyValue);

        // Reaching the end without crossing the start, then too slowly, reveals nothing.
        GameObject player = Body("Player", new Vector3(10f, 0f, 0f), false);
        player.tag = "Player";
        Frames(2);
        player.transform.position = Vector3.zero;
        Frames(2);
        Assert.True(enterTime.MyValue > 0f);
        // x 5 touches neither trigger; waiting 2.5 seconds goes past the 2-second maximum, so
        // reaching the end afterwards leaves Ona hidden.
        player.transform.position = new Vector3(5f, 0f, 0f);
        Seconds(2.5f);
        player.transform.position = new Vector3(10f, 0f, 0f);
        Frames(2);
        Assert.False(ona.activeSelf);

        // Crossing start then end within a few frames stays inside the maximum: Ona appears, the
        // shared time is reset to 0 and the docks event is recorded as unlocked.
        player.transform.position = Vector3.zero;
        Frames(2);
        player.transform.position = new Vector3(10f, 0f, 0f);
        Frames(2);
        Assert.True(ona.activeSelf);
        Assert.Equal(0f, enterTime.MyValue);
        Assert.True(gm.HasUnlockedEvent(DreamUnlockables.DocksEvent.DOCKS_YUKI_ONNA));
    }

    /// <summary>
    /// Builds a Sound whose mono clip at 44100 samples per second lasts the given seconds; next
    /// names the song that follows this one.
    /// </summary>
    static Sound Song(string name, float seconds, float volume, bool onAwake = false, string next = "")
    {
        return new Sound { name = name, clip = AudioClip.Create(name, (int)(44100 * seconds), 1, 44100, false), volume = volume, pitch = 1f, playOnAwake = onAwake, NextSong = next };
    }

    [Fact]
    public void LevelAudioFadesInChainsItsSongsAndFadesAwayAfterTheNextSceneLoad()
    {
        GameManagerScript gm = PersistentScene.Launch();
        Frames(10);
        LevelAudioManager level = null;
        // The builder runs when Docks loads and creates the level audio manager there, with an
        // intro that plays on awake and chains to Theme.
        EngineHost.RegisterScene("Docks", () =>
        {
            level = new GameObject("LevelAudio").AddComponent<LevelAudioManager>();
            level.MySounds = new[] { Song("Intro", 1.5f, 0.6f, true, "Theme"), Song("Theme", 20f, 0.5f) };
            level.SkipNextSound = false;
        });
        gm.LoadNewScene("Docks");
        // Worked times: at 0.3 s the 1.5-second intro plays but is still below 0.6; at 1.1 s it
        // has reached 0.6 and Theme has not started; at 1.7 s the intro has ended and Theme plays.
        Seconds(0.3f);
        Assert.True(level.IsPlaying("Intro"));
        Assert.True(level.GetVolume("Intro") < 0.6f);
        Seconds(0.8f);
        Assert.Equal(0.6f, level.GetVolume("Intro"));
        Assert.False(level.IsPlaying("Theme"));
        Seconds(0.6f);
        Assert.True(level.IsPlaying("Theme"));

        gm.LoadNewScene("Nexus");
        Seconds(0.5f);
        Assert.True(level != null);         // kept through the load, fading
        Assert.True(level.IsPlaying("Theme") && level.GetVolume("Theme") < 0.5f);
        // Two more seconds finish the fade, after which the manager is destroyed and Nexus is the
        // active scene.
        Seconds(2f);
        Assert.True(level == null);
        Assert.Equal("Nexus", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void AudioEventAssetsPickAClipInRangeAndByWeight()
    {
        AudioSource source = new GameObject("Source").AddComponent<AudioSource>();
        SimpleAudioEvent empty = ScriptableObject.CreateInstance<SimpleAudioEvent>();
        // An event with no clips is expected to play nothing.
        empty.Play(source);
        Assert.False(source.isPlaying);

        SimpleAudioEvent[] steps = new SimpleAudioEvent[2];
        for (int i = 0; i < 2; i++)
        {
            steps[i] = ScriptableObject.CreateInstance<SimpleAudioEvent>();
            steps[i].clips = new[] { AudioClip.Create("Step" + i + "a", 4410, 1, 44100, false), AudioClip.Create("Step" + i + "b", 4410, 1, 44100, false) };
            // Every one of the forty plays below must pick its volume and pitch within these
            // ranges.
            steps[i].volume = new RangedFloat { minValue = 0.5f, maxValue = 0.7f };
            steps[i].pitch = new RangedFloat { minValue = 0.9f, maxValue = 1.1f };
        }
        CompositeAudioEvent mix = ScriptableObject.CreateInstance<CompositeAudioEvent>();
        // The entry of weight 0 is never expected to be picked, the one of weight 1 every time.
        mix.Entries = new[]
        {
            new CompositeAudioEvent.CompositeEntry { Event = steps[0], Weight = 0f },
            new CompositeAudioEvent.CompositeEntry { Event = steps[1], Weight = 1f },
        };
        HashSet<string> heard = new HashSet<string>();
        // Forty plays make it all but certain that both clips of the picked event are heard.
        for (int i = 0; i < 40; i++)
        {
            mix.Play(source);
            Assert.True(source.isPlaying);
            Assert.InRange(source.volume, 0.5f, 0.7f);
            Assert.InRange(source.pitch, 0.9f, 1.1f);
            heard.Add(source.clip.name);
        }
        // Every clip of the weighted entry is picked, none of the weightless one's.
        Assert.Equal(new HashSet<string> { "Step1a", "Step1b" }, heard);
    }

    [Fact]
    public void FootprintsAppearWhereTheStepCurvesCrossZeroAndFadeBackIntoThePool()
    {
        // The player stands at x 2 above a ground block; the feet are added under its animator,
        // and the right foot is set apart at (2.1, 0, 3) so its print can be told from the left
        // one.
        PlayerBehaviour player = PlayerMovementTests.Player(new Vector3(2f, 1f, 0f));
        PlayerMovementTests.Block(0f, 0f, 20f);
        Animator anim = player.transform.GetChild(0).GetComponent<Animator>();
        Transform left = PersistentScene.Child(anim.gameObject, "LeftFoot").transform, right = PersistentScene.Child(anim.gameObject, "RightFoot").transform;
        right.position = new Vector3(2.1f, 0f, 3f);
        GameObject walker = player.gameObject;
        FootStep.Sprite.FootStepPrint prints = walker.AddComponent<FootStep.Sprite.FootStepPrint>();
        prints.UsePlayerBehaviourAnimator = true;
        prints.GroundColliderLayer = 1;
        prints.LeftFootPosition = left;
        prints.RightFootPosition = right;
        prints.PositionOffsetLeftFoot = new Vector3(0f, 0.01f, 0f);
        GameObject mesh = new GameObject("PrintMesh");
        // The mesh prefab is kept inactive so it serves only as a template; each mesh print is a
        // copy of it.
        mesh.SetActive(false);
        mesh.AddComponent<MeshRenderer>().sharedMaterial = new Material((Shader)null);
        Material print = new Material((Shader)null);
        // _Transparency starts at 1; fading lowers it, and returning to the pool must set it back.
        print.SetFloat("_Transparency", 1f);
        FootStep.Texture.FootStepPrintTexture meshPrints = walker.AddComponent<FootStep.Texture.FootStepPrintTexture>();
        meshPrints.FootStepPrefab = mesh;
        meshPrints.FootStepMaterial = print;
        meshPrints.PlayerAnimator = anim;
        meshPrints.LeftFootPosition = left;
        meshPrints.RightFootPosition = right;
        Frames(1);

        // With these values no print is placed yet; swapping the signs below makes both curves
        // cross zero in one frame, and two sprite prints are expected at once.
        anim.SetFloat("FootStepLeft", -1f);
        anim.SetFloat("FootStepRight", 1f);
        Frames(2);
        Assert.Empty(prints.FootSteps);
        anim.SetFloat("FootStepLeft", 1f);
        anim.SetFloat("FootStepRight", -1f);
        Frames(1);

        // FootSteps lists the left print first; it is detached from the pool parent and placed at
        // the player's x and z on the ground, plus the 0.01 left-foot offset.
        Assert.Equal(2, prints.FootSteps.Count);
        SpriteRenderer leftPrint = prints.FootSteps[0].FootStepRenderer;
        Assert.True(leftPrint.enabled && leftPrint.transform.parent == null);
        Assert.Equal(new Vector3(2f, 0.01f, 0f), leftPrint.transform.position);   // on the ground under the player
        Assert.True(leftPrint.transform.localScale.x < 0f && prints.FootSteps[1].FootStepRenderer.transform.localScale.x > 0f);  // left mirrored
        // Mesh prints are found through their renderers; one is expected at the right foot's
        // position.
        Renderer[] meshes = Object.FindObjectsOfType<MeshRenderer>();
        Assert.Contains(meshes, r => r.transform.position == new Vector3(2.1f, 0f, 3f));

        // After the live time each print fades and goes back, reset, to the pool.
        Seconds(1.5f);
        Assert.True(leftPrint.enabled && leftPrint.color.a < 1f);
        Assert.True(meshes[0].materials[0].GetFloat("_Transparency") < 1f);
        // One more second ends the fade: the print is back in the pool, disabled, with full alpha,
        // under a child of the walker, and the mesh copies are gone with transparency reset to 1.
        Seconds(1f);
        Assert.Empty(prints.FootSteps);
        Assert.False(leftPrint.enabled);
        Assert.Equal(1f, leftPrint.color.a);
        Assert.Equal(walker.transform, leftPrint.transform.parent.parent);
        Assert.Empty(Object.FindObjectsOfType<MeshRenderer>());
        Assert.Equal(1f, meshes[0].materials[0].GetFloat("_Transparency"));

        // Stopped, a step leaves no print, and a print already placed still fades back into the pool.
        anim.SetFloat("FootStepLeft", -1f);
        Frames(1);
        anim.SetFloat("FootStepLeft", 1f);
        Frames(1);
        SpriteRenderer placed = Assert.Single(prints.FootSteps).FootStepRenderer;
        // StopFootSteps is called while one print is out; the next crossing must add none, and
        // after 2.5 seconds the placed print has returned to the pool.
        prints.StopFootSteps();
        anim.SetFloat("FootStepLeft", -1f);
        Frames(1);
        anim.SetFloat("FootStepLeft", 1f);
        Frames(1);
        Assert.Single(prints.FootSteps);
        Seconds(2.5f);
        Assert.Empty(prints.FootSteps);
        Assert.False(placed.enabled);
    }

    [Fact]
    public void PositionFadersBlendBothSidesByThePlayersPlaceInTheirZone()
    {
        GameObject zone = Body("Zone", new Vector3(10f, 0f, 0f), true);
        zone.SetActive(false);
        BoxCollider box = zone.GetComponent<BoxCollider>();
        // A 4-wide box centred at x 10 spans x 8 to 12; the faders blend by the player's place
        // along x.
        box.size = new Vector3(4f, 2f, 2f);
        SoundFader sound = zone.AddComponent<SoundFader>();
        sound.firstSound = Direction.Left;
        sound.zone = box;
        sound.soundLeft = zone.AddComponent<AudioSource>();
        sound.soundLeft.volume = 0.8f;
        sound.soundRight = zone.AddComponent<AudioSource>();
        sound.soundRight.volume = 0.6f;
        LightFader light = zone.AddComponent<LightFader>();
        light.firstLight = Direction.Left;
        light.zone = box;
        light.lightLeft = new GameObject("L").AddComponent<Light>();
        light.lightLeft.intensity = 2f;
        light.lightRight = new GameObject("R").AddComponent<Light>();
        light.lightRight.intensity = 1f;
        light.targetSingleLight = new GameObject("S").AddComponent<Light>();
        light.targetSingleLight.intensity = 3f;
        zone.SetActive(true);
        Frames(1);
        // The set volume and intensities serve as each side's maximum, and with Left as the first
        // side the right side starts at 0.
        Assert.Equal(0f, sound.soundRight.volume);
        Assert.Equal(0f, light.lightRight.intensity);

        // A quarter of the way across the zone (x 9 of 8..12).
        GameObject player = Body("Player", new Vector3(9f, 0f, 0f), false);
        player.tag = "Player";
        // Worked numbers at a quarter: left keeps 0.75 of its maximum and right gets 0.25, so the
        // sounds are 0.8 × 0.75 = 0.6 and 0.6 × 0.25 = 0.15, the lights 2 × 0.75 = 1.5 and 1 ×
        // 0.25 = 0.25, and the single light follows the left side, 3 × 0.75 = 2.25.
        Frames(2);
        Assert.Equal(0.6f, sound.soundLeft.volume, 3);
        Assert.Equal(0.15f, sound.soundRight.volume, 3);
        Assert.Equal(1.5f, light.lightLeft.intensity, 3);
        Assert.Equal(0.25f, light.lightRight.intensity, 3);
        Assert.Equal(2.25f, light.targetSingleLight.intensity, 3);

        // Past the right edge the right side is full.
        player.transform.position = new Vector3(12.5f, 0f, 0f);
        // At x 12.5 the place is held at the zone's end: left 0 and right at its full 0.6.
        Frames(2);
        Assert.Equal(0f, sound.soundLeft.volume, 3);
        Assert.Equal(0.6f, sound.soundRight.volume, 3);
    }
}
