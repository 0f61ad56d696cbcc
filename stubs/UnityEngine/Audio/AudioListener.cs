// Stand-in for the Unity engine's AudioListener (UnityEngine): keeps the global pause; hears nothing.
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
    }
}
