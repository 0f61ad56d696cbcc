/*
 * Runs scene tests of the game's AI states and player health. Each test builds its scene in code
 * and steps it with Frames and Seconds. Zone places a trigger box that carries one behaviour.
 * Player assembles a player as a level holds it. NewState makes an AI state whose single action
 * writes an integer animator parameter, so a state change can be read back from the animator.
 * Tests that need the game manager start it with PersistentScene.Launch and let ten frames pass
 * before building anything.
 */
using UnityEngine;
using UnityEngine.Events;
using Xunit;

public class AiAndHealthTests : EngineTest
{
    /// <summary>
    /// Makes a trigger box at pos that carries a T. Callers fetch the T back with GetComponent, and
    /// the returned object lets a caller resize the collider, as the drowning test does.
    /// </summary>
    static GameObject Zone<T>(string name, Vector3 pos) where T : Component
    {
        GameObject go = new GameObject(name);
        go.transform.position = pos;
        go.AddComponent<BoxCollider>().isTrigger = true;
        go.AddComponent<T>();
        return go;
    }

    /// <summary>The player as a level holds it: PlayerBehaviour (its Awake names the instance), Health, the model child.</summary>
    static Health Player(Vector3 pos)
    {
        GameObject player = new GameObject("Player");
        player.tag = "Player";
        player.transform.position = pos;
        Rigidbody body = player.AddComponent<Rigidbody>();
        // The kinematic body keeps physics from moving the player. Unity reports trigger contacts
        // only when one side has a Rigidbody, so this is what lets checkpoints and dead zones see
        // the player.
        body.isKinematic = true;
        GameObject model = PersistentScene.Child(player, "Model");
        model.AddComponent<Animator>();
        LedgeClimb ledge = model.AddComponent<LedgeClimb>();
        // LedgeClimb and PlayerBehaviour are disabled after being added: their Awake has already
        // run on the active object, but their Update no longer runs.
        ledge.enabled = false;
        Health health = player.AddComponent<Health>();
        // The event is created here so tests can count revivals with AddListener.
        health.OnGetAlive = new UnityEvent();
        PlayerBehaviour pb = player.AddComponent<PlayerBehaviour>();
        pb.enabled = false;
        pb.MyledgeClimb = ledge;
        pb.MyHealth = health;
        return health;
    }

    /// <summary>
    /// Each state built here has that one action and no transitions, so reading phaseName from the
    /// animator tells which state ran last.
    /// </summary>
    static State NewState(string phaseName, int phase)
    {
        SetAnimatorValueAction act = ScriptableObject.CreateInstance<SetAnimatorValueAction>();
        act.MyValueType = SetAnimatorValueAction.ValueType.Integer;
        act.MyValueName = phaseName;
        act.IntToSet = phase;
        State s = ScriptableObject.CreateInstance<State>();
        s.Actions = new AIAction[] { act };
        s.Transitions = new Transition[0];
        return s;
    }

    [Fact]
    public void StateControllerRunsItsStateUntilAGameEventDecisionMovesIt()
    {
        GameEvent alarm = ScriptableObject.CreateInstance<GameEvent>();
        WaitForGameEventDecision heard = ScriptableObject.CreateInstance<WaitForGameEventDecision>();
        heard.Event = alarm;
        // Registering the decision with the event is what lets a later alarm.Raise reach it.
        alarm.ResgisterAiListener(heard);
        // remain is an empty state used both as RemainState and as the transition's FalseState, so
        // while the alarm is unheard the controller keeps idle as its current state.
        State remain = ScriptableObject.CreateInstance<State>();
        State idle = NewState("Phase", 1), chase = NewState("Phase", 2);
        idle.Transitions = new[] { new Transition { MyDecision = heard, TrueState = chase, FalseState = remain } };

        GameObject enemy = new GameObject("Enemy");
        Animator anim = enemy.AddComponent<Animator>();
        anim.AddParameter("Phase", AnimatorControllerParameterType.Int);
        StateController ai = enemy.AddComponent<StateController>();
        ai.MyAnimator = anim;
        ai.CurrentState = idle;
        ai.RemainState = remain;
        // While the AI starts inactive it runs no actions, so Phase reads 0 until the wake zone
        // sees the player.
        ai.AiActive = false;
        ActivateAiTrigger on = Zone<ActivateAiTrigger>("WakeZone", Vector3.zero).GetComponent<ActivateAiTrigger>();
        on.AiToActivate = new[] { ai };
        on.AgentName = "Player";
        // The sleep zone is 20 units along x, so moving the player there later leaves the wake
        // zone and enters this one.
        DeactivateAiTrigger off = Zone<DeactivateAiTrigger>("SleepZone", new Vector3(20f, 0f, 0f)).GetComponent<DeactivateAiTrigger>();
        off.AiToActivate = new[] { ai };
        off.AgentName = "Player";
        Frames(3);
        Assert.Equal(0, anim.GetInteger("Phase"));

        // This player is named after the triggers' AgentName and carries no tag. It sits at the
        // origin inside the wake zone, and its kinematic Rigidbody lets the zones register it.
        GameObject player = new GameObject("Player");
        player.AddComponent<BoxCollider>();
        player.AddComponent<Rigidbody>().isKinematic = true;
        Frames(3);
        Assert.True(ai.AiActive);
        Assert.Equal(1, anim.GetInteger("Phase"));
        Assert.Same(idle, ai.CurrentState);

        // Raise makes the decision true, so within two frames the AI leaves idle for chase, whose
        // action writes 2.
        alarm.Raise();
        Frames(2);
        Assert.Same(chase, ai.CurrentState);
        Assert.Equal(2, anim.GetInteger("Phase"));

        player.transform.position = new Vector3(20f, 0f, 0f);
        Frames(2);
        Assert.False(ai.AiActive);

        // The respawn reset puts every AI back in its starting state, active again.
        AIBase.ResetAllAI();
        Assert.Same(idle, ai.CurrentState);
        Assert.True(ai.AiActive);
    }

    [Fact]
    public void DyingInADeadZoneFadesAndRevivesThePlayerAtTheLastCheckPoint()
    {
        // Launch returns the game manager, and the test reads its Mixer to follow the death fade.
        GameManagerScript gm = PersistentScene.Launch();
        Frames(10);
        Zone<CheckPoint>("CheckPoint", new Vector3(10f, 0f, 0f));
        Zone<DeadZone>("Pit", new Vector3(20f, 0f, 0f));
        Health health = Player(new Vector3(10f, 0f, 0f));
        health.gameObject.AddComponent<BoxCollider>();
        int revived = 0;
        health.OnGetAlive.AddListener(() => revived++);
        GameObject guard = new GameObject("Guard");
        guard.transform.position = new Vector3(3f, 0f, 0f);
        StateController ai = guard.AddComponent<StateController>();
        ai.CurrentState = NewState("Phase", 1);
        ai.MyAnimator = guard.AddComponent<Animator>();
        Frames(3);
        Assert.Equal(new Vector3(10f, 0f, 0f), health.SavePoint.position);

        guard.transform.position = new Vector3(40f, 0f, 0f);
        // The guard is moved away from x 3 before the death, so the revival can be seen putting it
        // back. The player is moved into the pit at x 20.
        health.transform.position = new Vector3(20f, 0f, 0f);
        Frames(2);
        Assert.True(health.Dead);
        Assert.True(InputManager.DeactiveInputs);
        // Traced by the asserts: the player dies within two frames, the master volume is under -40
        // dB a second later with no revival yet, the revival lands within the next two seconds,
        // and the volume is back above -1 dB two seconds after that.
        Seconds(1f);
        float db;
        gm.Mixer.GetFloat("MasterVol", out db);
        Assert.True(db < -40f);
        Assert.Equal(0, revived);

        Seconds(2f);
        Assert.Equal(1, revived);
        Assert.False(health.Dead);
        Assert.Equal(100f, health.health);
        Assert.Equal(new Vector3(10f, 0f, 0f), health.transform.position);
        Assert.Equal(new Vector3(3f, 0f, 0f), guard.transform.position);
        Assert.False(InputManager.DeactiveInputs);
        Seconds(2f);
        gm.Mixer.GetFloat("MasterVol", out db);
        Assert.True(db > -1f);
    }

    [Fact]
    public void DamageBelowDeathOnlyHurtsAndADeadPlayerTakesNoMore()
    {
        PersistentScene.Launch();
        Frames(10);
        Health health = Player(Vector3.zero);
        Frames(1);
        // A hit of 30 from 100 leaves 70, which keeps the player alive and leaves inputs on.
        health.LostHealth(30f);
        Assert.Equal(70f, health.health);
        Assert.False(health.Dead);
        Assert.False(InputManager.DeactiveInputs);

        // The second argument delays the hit. Half a second in, health is still 70; by 1.5 s it
        // has dropped to 40.
        health.LostHealth(30f, 1f);
        Seconds(0.5f);
        Assert.Equal(70f, health.health);
        Seconds(1f);
        Assert.Equal(40f, health.health);

        // A hit of 100 from 40 leaves -60 and kills. The next 10 changes nothing, so health stays
        // at -60 rather than -70.
        health.LostHealth(100f);
        Assert.True(health.Dead);
        health.LostHealth(10f);
        Assert.Equal(-60f, health.health);
    }

    [Fact]
    public void AKillZoneHandsTheDeathToItsLevelManagerOrFadesThePlayerBackItself()
    {
        GameManagerScript gm = PersistentScene.Launch();
        Frames(10);
        Zone<CheckPoint>("CheckPoint", new Vector3(10f, 0f, 0f));
        Health health = Player(new Vector3(10f, 0f, 0f));
        health.gameObject.AddComponent<BoxCollider>();
        health.GetComponent<PlayerBehaviour>().MyController = health.gameObject.AddComponent<Controller2D>();
        int revived = 0;
        health.OnGetAlive.AddListener(() => revived++);
        GameObject rig = new GameObject("CameraRig");
        // The rig is deactivated before CameraFollow3D is added, so that component gets no Awake
        // or Update.
        rig.SetActive(false);
        PinkseaManager level = new GameObject("PinkseaManager").AddComponent<PinkseaManager>();
        level.cameraFollow = rig.AddComponent<CameraFollow3D>();
        KillZone sea = new GameObject("Sea").AddComponent<KillZone>();
        // With levelManager set, ResetPlayer hands the death to this PinkseaManager, whose
        // PlayerDead the test checks.
        sea.levelManager = level;
        Frames(3);

        health.transform.position = new Vector3(30f, -5f, 0f);
        sea.ResetPlayer();
        sea.ResetPlayer();          // reported twice while dying: the level manager dies once
        Assert.True(health.Dead && level.PlayerDead);
        Seconds(3f);
        Assert.Equal(1, revived);
        Assert.Equal(new Vector3(10f, 0f, 0f), health.transform.position);
        Assert.False(level.PlayerDead);
        Seconds(2f);
        Assert.False(InputManager.DeactiveInputs);

        // Without the game manager's game over, the zone fades the screen and moves the player back itself.
        sea.UseGameManagerGameOver = false;
        // A fade asset with speed 4 lets the zone run its own fade. FadeInDone and FadeOutDone
        // count its two halves.
        sea.OptionalFade = ScriptableObject.CreateInstance<FadeScreenBoolean>();
        sea.OptionalFade.Speed = 4f;
        int fadedIn = 0, fadedOut = 0;
        sea.FadeInDone.AddListener(() => fadedIn++);
        sea.FadeOutDone.AddListener(() => fadedOut++);
        health.transform.position = new Vector3(30f, -5f, 0f);
        sea.ResetPlayer();
        // By 0.6 s the fade-in has ended and the player is back at x 10, alive. revived stays 1
        // from the first half, so this path does not go through a death and revival.
        Seconds(0.6f);
        Assert.Equal(1, fadedIn);
        Assert.Equal(new Vector3(10f, 0f, 0f), health.transform.position);
        Assert.False(health.Dead);
        Assert.Equal(0, fadedOut);
        Seconds(1.5f);
        Assert.Equal(1, fadedOut);
        Assert.Equal(1, revived);
    }

    [Fact]
    public void AnEnemyFallingIntoTheKillZoneWaterDrownsWithASplashAndTheChaseMusicStops()
    {
        // The docks object is inactive, so DocksManager gets no Awake or Update. It serves only as
        // the enemy list and music fader that the drowning acts on.
        GameObject docks = new GameObject("Docks");
        docks.SetActive(false);
        DocksManager manager = docks.AddComponent<DocksManager>();
        SoundFader music = new GameObject("Music").AddComponent<SoundFader>();
        music.soundLeft = music.gameObject.AddComponent<AudioSource>();
        music.soundRight = music.gameObject.AddComponent<AudioSource>();
        manager.musicFader = music;
        GameObject water = Zone<KillZone>("Water", new Vector3(0f, -5f, 0f));
        // The water box is centred at y -5 and is 4 units tall, so it spans y -7 to -3.
        water.GetComponent<BoxCollider>().size = new Vector3(20f, 4f, 20f);
        KillZone zone = water.GetComponent<KillZone>();
        zone.docksManager = manager;
        zone.waterSplash = new GameObject("Splash");
        // The splash template stays inactive. The drowning spawns a copy, named Splash(Clone) by
        // Instantiate, at the enemy's position.
        zone.waterSplash.SetActive(false);
        GameObject enemy = new GameObject("Toriningen");
        enemy.tag = "AI";
        ToriningenLogic logic = enemy.AddComponent<ToriningenLogic>();
        // The enemy logic is disabled so its Update does not run. Both the enemy and its collider
        // body carry the AI tag.
        logic.enabled = false;
        manager.toriningens.Add(logic);
        GameObject body = PersistentScene.Child(enemy, "Body");
        body.tag = "AI";
        body.AddComponent<BoxCollider>();
        body.AddComponent<Rigidbody>().isKinematic = true;
        Frames(1);
        // This sets chase music playing: the right source is at full volume and the left is
        // silent. The drowning should fade the right one to 0.
        music.soundRight.volume = 1f;
        music.soundLeft.volume = 0f;

        // Above the water line (y -4) the enemy is left alone.
        enemy.transform.position = new Vector3(0f, -3.5f, 0f);
        Frames(3);
        Assert.True(enemy != null);

        enemy.transform.position = new Vector3(0f, -5f, 0f);
        Frames(2);
        // A destroyed object compares equal to null through UnityEngine.Object's == operator,
        // which is why these checks use == and not Assert.Null.
        Assert.True(enemy == null);
        Assert.Empty(manager.toriningens);
        GameObject splash = GameObject.Find("Splash(Clone)");
        Assert.Equal(new Vector3(0f, -5f, 0f), splash.transform.position);
        Seconds(1.5f);
        Assert.Equal(0f, music.soundRight.volume);
        Seconds(3f);
        Assert.True(splash == null);
    }
}
