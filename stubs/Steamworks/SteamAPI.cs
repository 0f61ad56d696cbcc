// Stand-in for Steamworks.NET SteamAPI, SteamClient, Packsize and DllCheck (Steamworks): a local stand-in for the Steam client; the launch licence check always asks for a relaunch through Steam.
using System;
using UnityEngine;

namespace Steamworks
{
    public static class SteamAPI
    {
        /// <summary>
        /// The launch licence check. This process was not started by the Steam client, so Steam would
        /// relaunch the game through itself: the answer is always true, whatever the app id.
        /// </summary>
        public static bool RestartAppIfNecessary(AppId_t unOwnAppID)
        {
            SteamClientState.RememberAppId(unOwnAppID);
            return true;
        }

        /// <summary>Starts the stand-in client; it is running from here until Shutdown.</summary>
        public static bool Init()
        {
            SteamClientState.Start();
            return true;
        }

        public static void Shutdown()
        {
            SteamClientState.Stop();
        }

        public static bool IsSteamRunning()
        {
            return SteamClientState.Initialized;
        }

        /// <summary>Runs the callbacks posted and the API call results finished since the last call.</summary>
        public static void RunCallbacks()
        {
            if (!SteamClientState.Initialized)
            {
                return;
            }
            CallbackQueue.Run();
        }
    }

    public static class SteamClient
    {
        /// <summary>Keeps the hook; the stand-in client hands it its warnings (there are none to report yet).</summary>
        public static void SetWarningMessageHook(SteamAPIWarningMessageHook_t pFunction)
        {
            SteamClientState.RequireInit();
            SteamClientState.WarningHook = pFunction;
        }
    }

    public static class Packsize
    {
        public static bool Test()
        {
            return true;
        }
    }

    public static class DllCheck
    {
        public static bool Test()
        {
            return true;
        }
    }

    /// <summary>The stand-in client's state: running flag, app id and the user's stats.</summary>
    internal static class SteamClientState
    {
        private static AppId_t appId = AppId_t.Invalid;

        static SteamClientState()
        {
            EngineHost.Resetting += Reset;
        }

        internal static bool Initialized { get; private set; }

        internal static SteamAPIWarningMessageHook_t WarningHook { get; set; }

        internal static AppId_t AppId
        {
            get { return appId; }
        }

        internal static ulong GameId
        {
            get { return new CGameID(appId).m_GameID; }
        }

        internal static readonly CSteamID LocalUser = new CSteamID(76561197960265729ul);

        internal static void RememberAppId(AppId_t id)
        {
            appId = id;
        }

        internal static void Start()
        {
            Initialized = true;
        }

        internal static void Stop()
        {
            Initialized = false;
            WarningHook = null;
            SteamUserStats.OnShutdown();
            CallbackQueue.ClearPending();
        }

        internal static void StatsArrived()
        {
            SteamUserStats.OnStatsArrived();
        }

        /// <summary>Steamworks.NET refuses interface calls before Init.</summary>
        internal static void RequireInit()
        {
            if (!Initialized)
            {
                throw new InvalidOperationException("Steamworks is not initialized.");
            }
        }

        private static void Reset()
        {
            Initialized = false;
            WarningHook = null;
            appId = AppId_t.Invalid;
            SteamUserStats.ResetStore();
        }
    }
}
