using Steamworks;
using UnityEngine;

namespace Yumenikki_MiniGame
{
    /// <summary>
    /// Finds the minigame's Steam leaderboard and uploads scores to it, keeping each player's best.
    /// Init does nothing while Steam is not initialised, and UpdateScore waits until Init has found
    /// the board. Steam is asked first, so no SteamManager is created (through
    /// SteamManager.Instance) when Steam is not running.
    /// </summary>
    public static class SteamLeaderboard
    {
        public enum LeaderboardName
        {
            supserNasu
        }

        private static SteamLeaderboard_t leaderboard;
        private static bool leaderboardFound;

        // Kept in a static field so the pending call is not collected before Steam answers.
        private static CallResult<LeaderboardFindResult_t> findResult;

        public static void Init(LeaderboardName name)
        {
            if (!SteamAPI.IsSteamRunning() || !SteamManager.Initialized)
            {
                return;
            }

            if (findResult == null)
            {
                findResult = CallResult<LeaderboardFindResult_t>.Create(OnLeaderboardFound);
            }

            SteamAPICall_t call = SteamUserStats.FindOrCreateLeaderboard(name.ToString(), ELeaderboardSortMethod.k_ELeaderboardSortMethodDescending, ELeaderboardDisplayType.k_ELeaderboardDisplayTypeNumeric);
            findResult.Set(call);
        }

        public static void UpdateScore(int score)
        {
            if (!leaderboardFound)
            {
                return;
            }

            SteamUserStats.UploadLeaderboardScore(leaderboard, ELeaderboardUploadScoreMethod.k_ELeaderboardUploadScoreMethodKeepBest, score, null, 0);
        }

        private static void OnLeaderboardFound(LeaderboardFindResult_t result, bool ioFailure)
        {
            leaderboardFound = !ioFailure && result.m_bLeaderboardFound != 0;

            if (leaderboardFound)
            {
                leaderboard = result.m_hSteamLeaderboard;
            }
            else
            {
                Debug.LogWarning("[SteamLeaderboard] Leaderboard not found.");
            }
        }
    }
}
