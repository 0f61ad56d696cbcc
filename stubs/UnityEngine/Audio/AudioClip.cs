// Stand-in for the Unity engine's AudioClip (UnityEngine): a named clip with a length in samples; no sound data is played.
namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        int m_Samples;
        int m_Channels = 1;
        int m_Frequency = 44100;
        bool m_Stream;

        AudioClip()
        {
        }

        // Makes a clip the way the engine's AudioClip.Create does (tests and the host use it to make clips).
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            if (lengthSamples < 0 || channels <= 0 || frequency <= 0)
            {
                throw new System.ArgumentException("AudioClip.Create: lengthSamples must be >= 0, channels and frequency > 0");
            }
            AudioClip clip = new AudioClip();
            clip.name = name;
            clip.m_Samples = lengthSamples;
            clip.m_Channels = channels;
            clip.m_Frequency = frequency;
            clip.m_Stream = stream;
            return clip;
        }

        // Seconds: samples / frequency.
        public float length
        {
            get { return m_Frequency > 0 ? (float)m_Samples / m_Frequency : 0f; }
        }
    }
}
