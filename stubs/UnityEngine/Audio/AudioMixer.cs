// Stand-in for the Unity engine's AudioMixer, AudioMixerGroup and AudioMixerSnapshot (UnityEngine.Audio): keeps named exposed parameters and the current snapshot; mixes nothing.
using System.Collections.Generic;

namespace UnityEngine.Audio
{
    public enum AudioMixerUpdateMode
    {
        Normal = 0,
        UnscaledTime = 1
    }

    public class AudioMixer : Object
    {
        readonly Dictionary<string, float> m_Parameters = new Dictionary<string, float>();
        internal readonly List<AudioMixerGroup> m_Groups = new List<AudioMixerGroup>();
        internal readonly List<AudioMixerSnapshot> m_Snapshots = new List<AudioMixerSnapshot>();

        // The host builds the mixer asset a scene references.
        public AudioMixer()
        {
        }

        public AudioMixer(string name)
        {
            this.name = name;
        }

        public AudioMixerGroup outputAudioMixerGroup { get; set; }

        public AudioMixerUpdateMode updateMode { get; set; }

        internal AudioMixerSnapshot m_CurrentSnapshot;

        // Host/test view: the snapshot last transitioned to.
        public AudioMixerSnapshot EngineCurrentSnapshot
        {
            get { return m_CurrentSnapshot; }
        }

        // Every name counts as exposed (the asset that lists them is absent).
        public bool SetFloat(string name, float value)
        {
            if (name == null)
            {
                return false;
            }
            m_Parameters[name] = value;
            return true;
        }

        // False (value 0) for a parameter never set.
        public bool GetFloat(string name, out float value)
        {
            if (name != null && m_Parameters.TryGetValue(name, out value))
            {
                return true;
            }
            value = 0f;
            return false;
        }

        public bool ClearFloat(string name)
        {
            return name != null && m_Parameters.Remove(name);
        }

        // Host side: adds a group / snapshot the asset would hold.
        public AudioMixerGroup AddGroup(string groupName)
        {
            AudioMixerGroup g = new AudioMixerGroup(this, groupName);
            m_Groups.Add(g);
            return g;
        }

        public AudioMixerSnapshot AddSnapshot(string snapshotName)
        {
            AudioMixerSnapshot s = new AudioMixerSnapshot(this, snapshotName);
            m_Snapshots.Add(s);
            if (m_CurrentSnapshot == null)
            {
                m_CurrentSnapshot = s;
            }
            return s;
        }

        public AudioMixerGroup[] FindMatchingGroups(string subPath)
        {
            List<AudioMixerGroup> result = new List<AudioMixerGroup>();
            foreach (AudioMixerGroup g in m_Groups)
            {
                if (string.IsNullOrEmpty(subPath) || g.name.Contains(subPath))
                {
                    result.Add(g);
                }
            }
            return result.ToArray();
        }

        public AudioMixerSnapshot FindSnapshot(string name)
        {
            foreach (AudioMixerSnapshot s in m_Snapshots)
            {
                if (s.name == name)
                {
                    return s;
                }
            }
            return null;
        }

        // The snapshot with the largest weight becomes the current one.
        public void TransitionToSnapshots(AudioMixerSnapshot[] snapshots, float[] weights, float timeToReach)
        {
            AudioMixerSnapshot best = null;
            float bestWeight = float.NegativeInfinity;
            for (int i = 0; snapshots != null && weights != null && i < snapshots.Length && i < weights.Length; i++)
            {
                if (snapshots[i] != null && weights[i] > bestWeight)
                {
                    best = snapshots[i];
                    bestWeight = weights[i];
                }
            }
            if (best != null)
            {
                m_CurrentSnapshot = best;
            }
        }
    }

    public class AudioMixerGroup : Object
    {
        public AudioMixerGroup()
        {
        }

        public AudioMixerGroup(AudioMixer mixer, string name)
        {
            audioMixer = mixer;
            this.name = name;
        }

        public AudioMixer audioMixer { get; internal set; }
    }

    public class AudioMixerSnapshot : Object
    {
        public AudioMixerSnapshot()
        {
        }

        public AudioMixerSnapshot(AudioMixer mixer, string name)
        {
            audioMixer = mixer;
            this.name = name;
        }

        public AudioMixer audioMixer { get; internal set; }

        public void TransitionTo(float timeToReach)
        {
            if (audioMixer != null)
            {
                audioMixer.m_CurrentSnapshot = this;
            }
        }
    }
}
