// Stand-in for the Unity engine's AudioListener (UnityEngine): keeps the global volume and pause; hears nothing.
namespace UnityEngine
{
    public class AudioListener : Behaviour
    {
        static float s_Volume = 1f;

        static AudioListener()
        {
            EngineHost.Resetting += () =>
            {
                s_Volume = 1f;
                pause = false;
            };
        }

        public static float volume
        {
            get { return s_Volume; }
            set { s_Volume = Mathf.Clamp01(value); }
        }

        // While paused, audio sources (except those with ignoreListenerPause) do not advance.
        public static bool pause { get; set; }

        // No sound is mixed, so the spectrum and output are silence.
        public static void GetSpectrumData(float[] samples, int channel, FFTWindow window)
        {
            if (samples != null)
            {
                System.Array.Clear(samples, 0, samples.Length);
            }
        }

        public static float[] GetSpectrumData(int numSamples, int channel, FFTWindow window)
        {
            return new float[numSamples];
        }

        public static void GetOutputData(float[] samples, int channel)
        {
            if (samples != null)
            {
                System.Array.Clear(samples, 0, samples.Length);
            }
        }
    }
}
