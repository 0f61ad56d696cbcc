// Stand-in for the Unity engine's Application (UnityEngine): data path, platform, language, log callback and Quit.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;
        public static event Action quitting;
        public static event Func<bool> wantsToQuit;

        public static string persistentDataPath
        {
            get
            {
                // Unity gives a fixed per-platform folder, but this stub uses GAME_DATA_DIR or a
                // folder under the temp path, and creates it on each read.
                string dir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
                if (string.IsNullOrEmpty(dir))
                {
                    dir = Path.Combine(Path.GetTempPath(), "UnityStandIn", productName);
                }
                Directory.CreateDirectory(dir);
                return dir;
            }
        }

        public static RuntimePlatform platform
        {
            // Unlike Unity, this is fixed, whatever the host runs on.
            get { return RuntimePlatform.LinuxPlayer; }
        }

        /// <summary>
        /// Settable here, though read-only in Unity, like productName.
        /// </summary>
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;

        public static int targetFrameRate { get; set; } = -1;

        public static bool runInBackground { get; set; }

        public static string productName { get; set; } = "Game";

        public static void Quit()
        {
            Quit(0);
        }

        public static void Quit(int exitCode)
        {
            if (EngineHost.QuitRequested)
            {
                return;
            }
            Func<bool> ask = wantsToQuit;
            if (ask != null)
            {
                foreach (Func<bool> f in ask.GetInvocationList())
                {
                    if (!f())
                    {
                        return;
                    }
                }
            }
            EngineHost.QuitRequested = true;
            Console.Out.WriteLine("[Application] Quit(" + exitCode + ")");
            EngineHost.SendApplicationQuit();
            Action q = quitting;
            if (q != null)
            {
                q();
            }
            PlayerPrefs.Save();
        }

        internal static void RaiseLog(string condition, string stackTrace, LogType type)
        {
            LogCallback cb = logMessageReceived;
            if (cb != null)
            {
                cb(condition, stackTrace, type);
            }
        }

        internal static void EngineReset()
        {
            systemLanguage = SystemLanguage.English;
            targetFrameRate = -1;
            runInBackground = false;
        }
    }
}
