using System.Collections.Generic;
using TriggerSystem;
using UnityEngine;
using UnityEngine.Events;
using Xunit;

public class TriggerAudioTests : EngineTest
{
    static GameObject Body(string name, Vector3 pos, bool trigger)
    {
        GameObject go = new GameObject(name);
        go.transform.position = pos;
        go.AddComponent<BoxCollider>().isTrigger = trigger;
        if (!trigger)
            go.AddComponent<Rigidbody>().isKinematic = true;
        return go;
    }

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
        gate.SetActive(false);
        Animator anim = new GameObject("Npc").AddComponent<Animator>();
        anim.AddParameter("Open", AnimatorControllerParameterType.Bool);
        int raised = 0;
        UnityEvent ev = new UnityEvent();
        ev.AddListener(() => raised++);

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
        Body("Player", new Vector3(0.2f, 0f, 0f), false);
        Frames(3);

        Assert.NotNull(GameObject.Find("Prompt(Clone)"));
        Assert.False(gate.activeSelf);

        EngineHost.SetButton("KeyboardE", true);
        Frames(2);

        Assert.True(gate.activeSelf);
        Assert.Equal(9, gate.layer);
        Assert.True(anim.GetBool("Open"));
        Assert.True(gm.HasUnlockedEvent(DreamUnlockables.SchoolEvent.SCHOOL_MONOE_RAIN));
        Assert.Equal(1, raised);
        Assert.Null(GameObject.Find("Prompt(Clone)"));
    }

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
        ets.eventCommands = new List<MallTrigger>
        {
            new MallTrigger { triggerScript = target, triggerMethod = "Hit", startCondition = EventCondition.OnTriggerEnter, eventTrigger = player },
            new MallTrigger { triggerScript = target, triggerMethod = "Hit", startCondition = EventCondition.OnCall },
        };
        Frames(2);
        Assert.Equal(0, target.Hits);

        player.transform.position = new Vector3(0.3f, 0f, 0f);
        Frames(2);
        Assert.Equal(1, target.Hits);
        Assert.Same(player, ets.CurrentTriggerObj);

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
        ats.audioFile = AudioClip.Create("Hum", 44100 * 10, 1, 44100, false);
        ats.loop = true;
        ats.volume = 0.8f;
        ats.stopInstant = true;

        ats.Play();
        Assert.True(ats.IsPlaying);
        Assert.Equal(0f, ats.targetSource.volume);
        Seconds(1.5f);
        Assert.Equal(0.8f, ats.targetSource.volume, 1);

        ats.StopDelayed(1f);
        Seconds(0.5f);
        Assert.True(ats.IsPlaying);
        Seconds(1f);
        Assert.False(ats.IsPlaying);

        ats.PlayMute();
        Frames(2);
        Assert.True(ats.IsPlaying);
        Assert.Equal(0f, ats.targetSource.volume);
        ats.stopInstant = false;
        ats.ForceStop();
        Assert.False(ats.IsPlaying);
    }

    [Fact]
    public void AnimatorTriggerSystemPlaysItsEntriesThenFiresItsAfterAnimEvents()
    {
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
        AnimationTriggerClass ramp = new AnimationTriggerClass
        {
            classType = AnimationClassType.ChangeParameter, animator = anim, parameterName = "Speed",
            parameterType = ParameterType.Float, changeType = ParameterChangeType.Increase, maxFloatValue = 2f, speed = 2f,
        };
        ats.animatorTriggerList = new List<AnimationTriggerClass> { play, ramp };
        Frames(1);

        ats.PlayAllAnimations();
        Frames(2);
        Assert.True(anim.GetCurrentAnimatorStateInfo(0).IsName("Open"));
        Assert.True(creak.IsPlaying);
        Assert.Equal(0, after);
        Seconds(1f);
        Assert.Equal(1, after);
        Assert.True(anim.GetFloat("Speed") >= 2f);
    }
}
