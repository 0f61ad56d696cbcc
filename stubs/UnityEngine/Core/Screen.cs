// Stand-in for the Unity engine's Screen and Resolution (UnityEngine): a stand-in display that keeps what SetResolution sets.
namespace UnityEngine
{
    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
        public int refreshRate { get; set; }

        public override string ToString()
        {
            return width + " x " + height + " @ " + refreshRate + "Hz";
        }
    }

    public static class Screen
    {
        static int s_Width;
        static int s_Height;
        static int s_RefreshRate;
        static FullScreenMode s_Mode;

        static Screen()
        {
            EngineReset();
        }

        public static int width
        {
            get { return s_Width; }
        }

        public static int height
        {
            get { return s_Height; }
        }

        public static Resolution currentResolution
        {
            get { return new Resolution { width = s_Width, height = s_Height, refreshRate = s_RefreshRate }; }
        }

        public static Resolution[] resolutions
        {
            get
            {
                // A fixed list, whatever SetResolution has set, unlike Unity, which reports the
                // modes the display supports.
                return new[]
                {
                    new Resolution { width = 1280, height = 720, refreshRate = 60 },
                    new Resolution { width = 1600, height = 900, refreshRate = 60 },
                    new Resolution { width = 1920, height = 1080, refreshRate = 60 },
                    new Resolution { width = 2560, height = 1440, refreshRate = 60 }
                };
            }
        }

        public static bool fullScreen
        {
            get { return s_Mode != FullScreenMode.Windowed; }
            set { s_Mode = value ? FullScreenMode.FullScreenWindow : FullScreenMode.Windowed; }
        }

        public static int sleepTimeout { get; set; }

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            SetResolution(width, height, fullscreen ? FullScreenMode.FullScreenWindow : FullScreenMode.Windowed, 0);
        }

        public static void SetResolution(int width, int height, FullScreenMode fullscreenMode, int preferredRefreshRate)
        {
            if (width <= 0 || height <= 0)
            {
                return;
            }
            s_Width = width;
            s_Height = height;
            s_RefreshRate = preferredRefreshRate > 0 ? preferredRefreshRate : 60;
            s_Mode = fullscreenMode;
        }

        internal static void EngineReset()
        {
            s_Width = 1920;
            s_Height = 1080;
            s_RefreshRate = 60;
            s_Mode = FullScreenMode.FullScreenWindow;
            sleepTimeout = -2;
        }
    }

    public static class QualitySettings
    {
        static readonly string[] s_Names = { "Very Low", "Low", "Medium", "High", "Very High", "Ultra" };
        static int s_Level;

        static QualitySettings()
        {
            EngineReset();
        }

        public static int GetQualityLevel()
        {
            return s_Level;
        }

        public static void SetQualityLevel(int index)
        {
            SetQualityLevel(index, true);
        }

        public static void SetQualityLevel(int index, bool applyExpensiveChanges)
        {
            if (index < 0)
            {
                index = 0;
            }
            if (index >= s_Names.Length)
            {
                index = s_Names.Length - 1;
            }
            s_Level = index;
        }

        public static void IncreaseLevel(bool applyExpensiveChanges)
        {
            SetQualityLevel(s_Level + 1, applyExpensiveChanges);
        }

        public static void DecreaseLevel(bool applyExpensiveChanges)
        {
            SetQualityLevel(s_Level - 1, applyExpensiveChanges);
        }

        public static int vSyncCount { get; set; }

        public static int antiAliasing { get; set; }

        public static AnisotropicFiltering anisotropicFiltering { get; set; }

        public static float shadowDistance { get; set; }

        public static int pixelLightCount { get; set; }

        public static float lodBias { get; set; }

        internal static void EngineReset()
        {
            s_Level = s_Names.Length - 1;
            vSyncCount = 1;
            antiAliasing = 2;
            anisotropicFiltering = AnisotropicFiltering.ForceEnable;
            shadowDistance = 150f;
            pixelLightCount = 4;
            lodBias = 2f;
        }
    }

    public static class Cursor
    {
        public static bool visible { get; set; } = true;

        public static CursorLockMode lockState { get; set; }

        internal static void EngineReset()
        {
            visible = true;
            lockState = CursorLockMode.None;
        }
    }

    // A stand-in device: fixed values describing no real hardware.
    public static class SystemInfo
    {
        public static string graphicsDeviceVendor
        {
            get { return "Stand-in"; }
        }

        public static int graphicsMemorySize
        {
            get { return 4096; }
        }
    }
}
