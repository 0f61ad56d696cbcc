// Stand-in for Steamworks.NET SteamUserStats (Steamworks): stats, achievements and leaderboards of the local user kept in memory, results posted as callbacks.
using System;
using System.Collections.Generic;

namespace Steamworks
{
    public static class SteamUserStats
    {
        private sealed class AchievementState
        {
            public bool Achieved;
            public uint UnlockTime;

            public AchievementState Copy()
            {
                return new AchievementState { Achieved = Achieved, UnlockTime = UnlockTime };
            }
        }

        private sealed class Board
        {
            public SteamLeaderboard_t Handle;
            public string Name;
            public ELeaderboardSortMethod SortMethod;
            public ELeaderboardDisplayType DisplayType;
            public bool HasScore;
            public int Score;
            public int[] Details = new int[0];
        }

        // What the "server" holds (StoreStats writes it) and the client's copy (RequestCurrentStats loads it).
        private static readonly Dictionary<string, object> storedStats = new Dictionary<string, object>();
        private static readonly Dictionary<string, AchievementState> storedAchievements = new Dictionary<string, AchievementState>();
        private static readonly Dictionary<string, object> localStats = new Dictionary<string, object>();
        private static readonly Dictionary<string, AchievementState> localAchievements = new Dictionary<string, AchievementState>();
        private static readonly Dictionary<string, Board> boardsByName = new Dictionary<string, Board>();
        private static readonly Dictionary<ulong, Board> boardsByHandle = new Dictionary<ulong, Board>();
        private static bool statsLoaded;
        private static ulong nextBoard = 1;

        /// <summary>Asks for the user's stats; UserStatsReceived_t follows on the next RunCallbacks.</summary>
        public static bool RequestCurrentStats()
        {
            SteamClientState.RequireInit();
            CallbackQueue.Post(new UserStatsReceived_t
            {
                m_nGameID = SteamClientState.GameId,
                m_eResult = EResult.k_EResultOK,
                m_steamIDUser = SteamClientState.LocalUser
            });
            return true;
        }

        public static bool GetStat(string pchName, out int pData)
        {
            SteamClientState.RequireInit();
            pData = 0;
            object value;
            if (!statsLoaded || pchName == null)
            {
                return false;
            }
            // A stat name that is not in the client's copy gives true with 0 in this stub, while
            // Steamworks returns false for a name the app does not define.
            if (!localStats.TryGetValue(pchName, out value))
            {
                return true;
            }
            if (!(value is int))
            {
                return false;
            }
            pData = (int)value;
            return true;
        }

        public static bool SetStat(string pchName, int nData)
        {
            SteamClientState.RequireInit();
            object value;
            if (!statsLoaded || pchName == null || (localStats.TryGetValue(pchName, out value) && !(value is int)))
            {
                return false;
            }
            localStats[pchName] = nData;
            return true;
        }

        public static bool GetAchievement(string pchName, out bool pbAchieved)
        {
            uint unlockTime;
            return GetAchievementAndUnlockTime(pchName, out pbAchieved, out unlockTime);
        }

        public static bool GetAchievementAndUnlockTime(string pchName, out bool pbAchieved, out uint punUnlockTime)
        {
            SteamClientState.RequireInit();
            pbAchieved = false;
            punUnlockTime = 0;
            if (!statsLoaded || pchName == null)
            {
                return false;
            }
            AchievementState state;
            if (localAchievements.TryGetValue(pchName, out state))
            {
                pbAchieved = state.Achieved;
                punUnlockTime = state.UnlockTime;
            }
            // An unknown achievement name gives true and not achieved in this stub, unlike
            // Steamworks, which returns false for an achievement the app does not define.
            return true;
        }

        public static bool SetAchievement(string pchName)
        {
            SteamClientState.RequireInit();
            if (!statsLoaded || pchName == null)
            {
                return false;
            }
            AchievementState state;
            // Here an unknown name becomes a new achievement and is set, where Steamworks returns
            // false for an achievement the app does not define.
            if (!localAchievements.TryGetValue(pchName, out state))
            {
                state = new AchievementState();
                localAchievements[pchName] = state;
            }
            if (!state.Achieved)
            {
                state.Achieved = true;
                state.UnlockTime = (uint)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            }
            return true;
        }

        public static bool ClearAchievement(string pchName)
        {
            SteamClientState.RequireInit();
            if (!statsLoaded || pchName == null)
            {
                return false;
            }
            localAchievements[pchName] = new AchievementState();
            return true;
        }

        /// <summary>"name" gives the api name, "desc" an empty description, "hidden" "0".</summary>
        public static string GetAchievementDisplayAttribute(string pchName, string pchKey)
        {
            SteamClientState.RequireInit();
            if (pchName == null || pchKey == null)
            {
                return "";
            }
            // Steam returns the localized display name and description set for the app, whereas
            // this stub only echoes the api name.
            switch (pchKey)
            {
                case "name":
                    return pchName;
                case "hidden":
                    return "0";
                default:
                    return "";
            }
        }

        /// <summary>Sends the changed stats and achievements; UserStatsStored_t (and UserAchievementStored_t per new unlock) follow.</summary>
        public static bool StoreStats()
        {
            SteamClientState.RequireInit();
            if (!statsLoaded)
            {
                return false;
            }
            foreach (KeyValuePair<string, AchievementState> pair in localAchievements)
            {
                AchievementState stored;
                bool wasAchieved = storedAchievements.TryGetValue(pair.Key, out stored) && stored.Achieved;
                if (pair.Value.Achieved && !wasAchieved)
                {
                    CallbackQueue.Post(new UserAchievementStored_t
                    {
                        m_nGameID = SteamClientState.GameId,
                        m_bGroupAchievement = false,
                        m_rgchAchievementName = pair.Key,
                        m_nCurProgress = 0,
                        m_nMaxProgress = 0
                    });
                }
            }
            Copy(localStats, storedStats);
            Copy(localAchievements, storedAchievements);
            CallbackQueue.Post(new UserStatsStored_t
            {
                m_nGameID = SteamClientState.GameId,
                m_eResult = EResult.k_EResultOK
            });
            return true;
        }

        /// <summary>Resets every stat (and the achievements if asked) on the client and the server at once.</summary>
        public static bool ResetAllStats(bool bAchievementsToo)
        {
            SteamClientState.RequireInit();
            localStats.Clear();
            storedStats.Clear();
            if (bAchievementsToo)
            {
                localAchievements.Clear();
                storedAchievements.Clear();
            }
            return true;
        }

        /// <summary>NumberOfCurrentPlayers_t {success, 1 player} is handed to the CallResult set with the handle.</summary>
        public static SteamAPICall_t GetNumberOfCurrentPlayers()
        {
            SteamClientState.RequireInit();
            // The player count is fixed at 1, not the live count that Steam reports.
            return CallbackQueue.Call(new NumberOfCurrentPlayers_t { m_bSuccess = 1, m_cPlayers = 1 });
        }

        public static SteamAPICall_t FindOrCreateLeaderboard(string pchLeaderboardName, ELeaderboardSortMethod eLeaderboardSortMethod, ELeaderboardDisplayType eLeaderboardDisplayType)
        {
            SteamClientState.RequireInit();
            Board board;
            if (pchLeaderboardName == null)
            {
                return CallbackQueue.Call(new LeaderboardFindResult_t());
            }
            if (!boardsByName.TryGetValue(pchLeaderboardName, out board))
            {
                board = new Board
                {
                    Handle = new SteamLeaderboard_t(nextBoard++),
                    Name = pchLeaderboardName,
                    SortMethod = eLeaderboardSortMethod,
                    DisplayType = eLeaderboardDisplayType
                };
                boardsByName[pchLeaderboardName] = board;
                boardsByHandle[board.Handle.m_SteamLeaderboard] = board;
            }
            return CallbackQueue.Call(new LeaderboardFindResult_t { m_hSteamLeaderboard = board.Handle, m_bLeaderboardFound = 1 });
        }

        /// <summary>
        /// Uploads the user's score. KeepBest keeps the stored score unless the new one is better for the
        /// board's sort order; ForceUpdate always replaces it.
        /// </summary>
        public static SteamAPICall_t UploadLeaderboardScore(SteamLeaderboard_t hSteamLeaderboard, ELeaderboardUploadScoreMethod eLeaderboardUploadScoreMethod, int nScore, int[] pScoreDetails, int cScoreDetailsCount)
        {
            SteamClientState.RequireInit();
            Board board;
            if (!boardsByHandle.TryGetValue(hSteamLeaderboard.m_SteamLeaderboard, out board))
            {
                return CallbackQueue.Call(new LeaderboardScoreUploaded_t { m_bSuccess = 0, m_hSteamLeaderboard = hSteamLeaderboard, m_nScore = nScore });
            }
            int previousRank = board.HasScore ? 1 : 0;
            bool replace;
            if (!board.HasScore || eLeaderboardUploadScoreMethod == ELeaderboardUploadScoreMethod.k_ELeaderboardUploadScoreMethodForceUpdate)
            {
                replace = true;
            }
            else if (board.SortMethod == ELeaderboardSortMethod.k_ELeaderboardSortMethodAscending)
            {
                replace = nScore < board.Score;
            }
            else
            {
                replace = nScore > board.Score;
            }
            bool changed = replace && (!board.HasScore || board.Score != nScore);
            if (replace)
            {
                board.HasScore = true;
                board.Score = nScore;
                int count = pScoreDetails == null ? 0 : Math.Max(0, Math.Min(cScoreDetailsCount, pScoreDetails.Length));
                board.Details = new int[count];
                if (count > 0)
                {
                    Array.Copy(pScoreDetails, board.Details, count);
                }
            }
            // The new global rank is always 1 and the previous one 1 or 0, unlike Steam, which
            // reports the user's real place among all entries.
            return CallbackQueue.Call(new LeaderboardScoreUploaded_t
            {
                m_bSuccess = 1,
                m_hSteamLeaderboard = board.Handle,
                m_nScore = nScore,
                m_bScoreChanged = (byte)(changed ? 1 : 0),
                m_nGlobalRankNew = 1,
                m_nGlobalRankPrevious = previousRank
            });
        }

        internal static void OnStatsArrived()
        {
            localStats.Clear();
            foreach (KeyValuePair<string, object> pair in storedStats)
            {
                localStats[pair.Key] = pair.Value;
            }
            Copy(storedAchievements, localAchievements);
            statsLoaded = true;
        }

        internal static void OnShutdown()
        {
            // Unstored changes are lost; the next session loads what was stored.
            statsLoaded = false;
            localStats.Clear();
            localAchievements.Clear();
        }

        internal static void ResetStore()
        {
            OnShutdown();
            storedStats.Clear();
            storedAchievements.Clear();
            boardsByName.Clear();
            boardsByHandle.Clear();
            nextBoard = 1;
        }

        private static void Copy(Dictionary<string, object> from, Dictionary<string, object> to)
        {
            to.Clear();
            foreach (KeyValuePair<string, object> pair in from)
            {
                to[pair.Key] = pair.Value;
            }
        }

        private static void Copy(Dictionary<string, AchievementState> from, Dictionary<string, AchievementState> to)
        {
            to.Clear();
            foreach (KeyValuePair<string, AchievementState> pair in from)
            {
                to[pair.Key] = pair.Value.Copy();
            }
        }
    }
}
