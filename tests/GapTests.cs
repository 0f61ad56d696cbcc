using UnityEngine;
using Xunit;

/// <summary>Slips and gaps mended in the game's code, each caught through the job it stopped.</summary>
public class GapTests : EngineTest
{
    [Fact]
    public void TheKnifeAlternatesItsTwoStabSounds()
    {
        GameObject hand = new GameObject("Knife");
        hand.AddComponent<BoxCollider>().isTrigger = true;
        Knife knife = hand.AddComponent<Knife>();
        knife.handAudioSource = hand.AddComponent<AudioSource>();
        knife.StabSound1 = AudioClip.Create("Stab1", 4410, 1, 44100, false);
        knife.StabSound2 = AudioClip.Create("Stab2", 4410, 1, 44100, false);
        knife.BloodParticle = new GameObject("Blood");
        GameObject npc = new GameObject("Npc");
        npc.tag = "CanBeStabbed";
        npc.transform.position = new Vector3(10f, 0f, 0f);
        npc.AddComponent<BoxCollider>();
        Frames(1);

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
