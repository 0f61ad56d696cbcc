using UnityEngine;
using UnityEngine.Assertions;

#if UNITY_EDITOR
using UnityEditor;
#endif

[CreateAssetMenu(menuName = "AdvanceScriptableLogic/AudioEvents/Composite")]
public class CompositeAudioEvent : AudioEvent
{
    public CompositeEntry[] Entries;

    public override void Play(AudioSource source)
    {
        var totalWeight = 0f;

        for (var i = 0; i < Entries.Length; i++)
        {
            totalWeight += Entries[i].Weight;
        }
        var numberKey = Random.Range(0f, totalWeight);

        for (var i = 0; i < Entries.Length; i++)
        {
            if (numberKey > Entries[i].Weight)
            {
                numberKey -= Entries[i].Weight;
            }
            else
            {
                Entries[i].Event.Play(source);
                return;
            }
        }
    }

    [System.Serializable]
    public struct CompositeEntry
    {
        public AudioEvent Event;
        public float Weight;
    }

}
