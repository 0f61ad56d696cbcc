using Steamworks;
using UnityEngine;

namespace Yumenikki_MiniGame
{
    /// <summary>
    /// Finds the minigame's Steam leaderboard and uploads scores to it, keeping each player's best.
    /// Both calls do nothing while Steam is not initialised, and UpdateScore also waits until Init
    /// has found the board. Steam is asked first, so no SteamManager is created (through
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

        // Kept in static fields so the pending calls are not collected before Steam answers.
        private static CallResult<LeaderboardFindResult_t> findResult;
        private static CallResult<LeaderboardScoreUploaded_t> uploadResult;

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
            if (!leaderboardFound || !SteamAPI.IsSteamRunning() || !SteamManager.Initialized)
            {
                return;
            }

            if (uploadResult == null)
            {
                uploadResult = CallResult<LeaderboardScoreUploaded_t>.Create(OnScoreUploaded);
            }

            SteamAPICall_t call = SteamUserStats.UploadLeaderboardScore(leaderboard, ELeaderboardUploadScoreMethod.k_ELeaderboardUploadScoreMethodKeepBest, score, null, 0);
            uploadResult.Set(call);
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

        private static void OnScoreUploaded(LeaderboardScoreUploaded_t result, bool ioFailure)
        {
            if (ioFailure || result.m_bSuccess == 0)
            {
                Debug.LogWarning("[SteamLeaderboard] Score upload failed.");
                return;
            }

            Debug.Log("[SteamLeaderboard] Uploaded score " + result.m_nScore + ", changed: " + (result.m_bScoreChanged != 0) + ", global rank: " + result.m_nGlobalRankNew);
        }
    }
}
