// Stand-in for the Unity engine's Time (UnityEngine): frame clock advanced by EngineHost.Step; timeScale scales deltaTime and time.
namespace UnityEngine
{
    public static class Time
    {
        static float s_DeltaTime;
        static float s_UnscaledDeltaTime;
        static double s_Time;
        static double s_UnscaledTime;
        static float s_TimeScale = 1f;
        static float s_FixedDeltaTime = 0.02f;
        static int s_FrameCount;
        internal static double s_FixedTime;
        internal static float s_FixedAccumulator;
        internal static bool s_InFixedStep;
        internal static double s_LevelLoadTime;

        public static float deltaTime
        {
            get { return s_InFixedStep ? s_FixedDeltaTime : s_DeltaTime; }
        }

        public static float unscaledDeltaTime
        {
            get { return s_UnscaledDeltaTime; }
        }

        public static float time
        {
            get { return (float)(s_InFixedStep ? s_FixedTime : s_Time); }
        }

        public static float unscaledTime
        {
            get { return (float)s_UnscaledTime; }
        }

        public static float timeSinceLevelLoad
        {
            get { return (float)(s_Time - s_LevelLoadTime); }
        }

        // The stand-in's clock is the host's: real time since start is the unscaled time the host stepped.
        public static float realtimeSinceStartup
        {
            get { return (float)s_UnscaledTime; }
        }

        public static float timeScale
        {
            get { return s_TimeScale; }
            set
            {
                // Values above 100 are accepted in this stub even though the message names that
                // bound, unlike Unity, which also rejects them.
                if (value < 0f || float.IsNaN(value))
                {
                    Debug.LogError("Time.timeScale is out of range. Needs to be between 0 and 100.");
                    return;
                }
                s_TimeScale = value;
            }
        }

        public static float fixedDeltaTime
        {
            get { return s_FixedDeltaTime; }
            set { s_FixedDeltaTime = value < 0.0001f ? 0.0001f : value; }
        }

        public static float maximumDeltaTime { get; set; } = 1f / 3f;

        public static int frameCount
        {
            get { return s_FrameCount; }
        }

        public static int captureFramerate { get; set; }

        internal static void BeginFrame(float unscaledDelta)
        {
            s_FrameCount++;
            s_UnscaledDeltaTime = unscaledDelta;
            s_DeltaTime = unscaledDelta * s_TimeScale;
            s_UnscaledTime += unscaledDelta;
            s_Time += s_DeltaTime;
        }

        internal static void MarkLevelLoaded()
        {
            s_LevelLoadTime = s_Time;
        }

        internal static void Reset()
        {
            s_DeltaTime = 0f;
            s_UnscaledDeltaTime = 0f;
            s_Time = 0f;
            s_UnscaledTime = 0f;
            s_TimeScale = 1f;
            s_FixedDeltaTime = 0.02f;
            s_FrameCount = 0;
            s_FixedTime = 0f;
            s_FixedAccumulator = 0f;
            s_InFixedStep = false;
            s_LevelLoadTime = 0f;
            maximumDeltaTime = 1f / 3f;
            captureFramerate = 0;
        }
    }
}
