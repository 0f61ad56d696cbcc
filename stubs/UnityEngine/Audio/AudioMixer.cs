// Stand-in for the Unity engine's AudioMixer and AudioMixerGroup (UnityEngine.Audio): keeps named exposed parameters; mixes nothing.
using System.Collections.Generic;

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        readonly Dictionary<string, float> m_Parameters = new Dictionary<string, float>();

        // The host builds the mixer asset a scene references.
        public AudioMixer()
        {
        }

        public AudioMixer(string name)
        {
            this.name = name;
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
    }

    public class AudioMixerGroup : Object
    {
        public AudioMixerGroup()
        {
        }
    }
}
