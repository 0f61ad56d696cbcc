/*
 * Wraps Steamworks user stats and achievements. When Steam is running, the constructor records the
 * user's persona and app id, builds the achievement table, registers callback handlers and
 * requests the current stats. OnUserStatsReceived then fills each achievement's name, description,
 * progress and earned flag, and each stat's progress, and runs any reset that was asked for at
 * construction. Progress calls write a stat and usually store it; each completed store reaches
 * OnUserStatsStored, which unlocks achievements whose progress has reached the maximum. The
 * controller built with Steam available is kept in a static property that Achievement's
 * constructor reads to find its backing stat.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Steamworks;

public class SteamController
{
    /// <summary>
    /// Gates SteamDebug output, Achievement.Debug and the per-achievement logs written while stats
    /// load.
    /// </summary>
    public static bool debug = true;
    private static string steamPersonaName;
    private static CSteamID steamID;
    /// <summary>
    /// Assigned only by a constructor that found Steam usable; isSTEAM reports whether that has
    /// happened.
    /// </summary>
    public static SteamController steamController { get; private set; }
    public static string SteamUserName { get { return steamPersonaName; } }
    public static ulong SteamID { get { return steamID.m_SteamID; } }
    public static bool isSTEAM { get { return steamController != null ? true : false; } }
    public ulong GameID { get { return gameID.m_GameID; } }
    /// <summary>
    /// Any language other than "japanese" maps to "EN", so "german" gives "EN"; empty string when
    /// Steam can't be used.
    /// </summary>
    public string GameLanguage
    {
        get
        {
            SteamDebug("Current game language: " + SteamApps.GetCurrentGameLanguage());
            if (CanUseSteam())
            {
                switch (SteamApps.GetCurrentGameLanguage())
                {
                    case "english":
                        return "EN";
                    case "japanese":
                        return "JP";
                    default:
                        return "EN";
                }
            }
            else return string.Empty;
        }
    }

    private int friendCount;
    private CGameID gameID;
    private Dictionary<string, EPersonaState> friendlist;

    /// <summary>
    /// When true at the end of OnUserStatsReceived, a StoreStats is issued and the flag is cleared.
    /// </summary>
    public bool reseted;
    /// <summary>
    /// Read only in the constructor, where it turns into pendingReset.
    /// </summary>
    public static bool ResetAllAchievements;
    private bool pendingReset;


    protected Callback<GameOverlayActivated_t> gameOverlayActivated;
    private CallResult<NumberOfCurrentPlayers_t> numberOfCurrentPlayers;
    private Callback<UserStatsReceived_t> userStatsReceived;
    private Callback<MicroTxnAuthorizationResponse_t> transactionResponse;
    private Callback<UserStatsStored_t> onUserStatsStoredResponse;
    private Callback<UserAchievementStored_t> onUserAchievementStoredResponse;
    /// <summary>
    /// Keyed by achievement enum name; this initial empty table is replaced in the constructor only
    /// when Steam is usable.
    /// </summary>
    private Dictionary<string, Achievement> achievements = new Dictionary<string, Achievement>();
    private ulong orderID;

    public int dbRankedMatches;
    public int dbFirstStart;

    private int steamRankedMatches;
    private int steamFirstStart;

    //Steam Stats

    private List<SteamStat> stats = new List<SteamStat>()
    {
        new SteamStat(Stat.STAT_Win_Online_9Kings,0),
        new SteamStat(Stat.STAT_Win_Online_Phoenix,0),
        new SteamStat(Stat.STAT_Win_Online_Gearwork,0),
        new SteamStat(Stat.STAT_Win_Online_Ministry,0),
        new SteamStat(Stat.STAT_Different_Cards,0),
        new SteamStat(Stat.STAT_Flawless_Victory,0),
        new SteamStat(Stat.STAT_Tournament_Wins,0),
        new SteamStat(Stat.STAT_Win_Online,0),
    };

    //All the possible Stats
    public enum Stat
    {
        /// <summary>
        /// Result of GetStat(Achievements) for achievements with no backing stat; it has no entry
        /// in stats.
        /// </summary>
        Invalid,
        STAT_Win_Online_9Kings,
        STAT_Win_Online_Phoenix,
        STAT_Win_Online_Gearwork,
        STAT_Win_Online_Ministry,
        STAT_Different_Cards,
        STAT_Flawless_Victory,
        STAT_Tournament_Wins,
        STAT_Win_Online,
    }


    //Constructor
    public SteamController()
    {

        // Without Steam nothing is registered, steamController stays unset and the achievement
        // table stays empty.
        if (CanUseSteam())
        {
            // The reset is deferred until the current stats have been received from Steam.
            if (ResetAllAchievements)
            {
                pendingReset = true;
            }

            // This must come before the table below, because each Achievement constructor calls
            // steamController.GetStat.
            steamController = this;
            steamPersonaName = SteamFriends.GetPersonaName();
            steamID = SteamUser.GetSteamID();
            gameID = new CGameID(SteamUtils.GetAppID());

            achievements = new Dictionary<string, Achievement>()
            {
                { "ACH_Welcome_To_The_Sprawl",new Achievement(Achievements.ACH_Welcome_To_The_Sprawl, 1) },
                { "ACH_Chapter_1",new Achievement(Achievements.ACH_Chapter_1, 1) },
                { "ACH_Deadcross_has_fallen",new Achievement(Achievements.ACH_Deadcross_has_fallen, 1) },
                { "ACH_Meet_Black_Jack",new Achievement(Achievements.ACH_Meet_Black_Jack, 1) },

                { "ACH_Win_Online_10",new Achievement(Achievements.ACH_Win_Online_10, 10) },
                { "ACH_Win_Online_100",new Achievement(Achievements.ACH_Win_Online_100, 100) },
                { "ACH_Win_Online_500",new Achievement(Achievements.ACH_Win_Online_500, 500) },
                { "ACH_Win_Online_9Kings_5",new Achievement(Achievements.ACH_Win_Online_9Kings_5, 5) },
                { "ACH_Win_online_Phoenix_5",new Achievement(Achievements.ACH_Win_online_Phoenix_5, 5) },
                { "ACH_Win_Online_Gear_5",new Achievement(Achievements.ACH_Win_Online_Gear_5, 5) },
                { "ACH_Win_Online_Ministry_5",new Achievement(Achievements.ACH_Win_Online_Ministry_5, 5) },

                { "ACH_Obtain_Different_Cards_40",new Achievement(Achievements.ACH_Obtain_Different_Cards_40, 40) },
                { "ACH_Obtain_Different_Cards_80",new Achievement(Achievements.ACH_Obtain_Different_Cards_80, 80) },
                { "ACH_Flawless_Victory",new Achievement(Achievements.ACH_Flawless_Victory, 1) },
                { "ACH_New_Aspirant",new Achievement(Achievements.ACH_New_Aspirant, 1) },

                { "ACH_Win_Same_Tournament_3",new Achievement(Achievements.ACH_Win_Same_Tournament_3, 3) },
                { "ACH_Win_Same_Tournament_5",new Achievement(Achievements.ACH_Win_Same_Tournament_5, 5) },
            };


            // Handlers are stored in fields so the registrations stay referenced for the
            // controller's lifetime.
            gameOverlayActivated = Callback<GameOverlayActivated_t>.Create(OnGameOverlayActivated);
            numberOfCurrentPlayers = CallResult<NumberOfCurrentPlayers_t>.Create(OnNumberOfCurrentPlayers);
            userStatsReceived = Callback<UserStatsReceived_t>.Create(OnUserStatsReceived);
            onUserStatsStoredResponse = Callback<UserStatsStored_t>.Create(OnUserStatsStored);
            onUserAchievementStoredResponse = Callback<UserAchievementStored_t>.Create(OnUserAchievementsStored);

            // The answer arrives in OnUserStatsReceived, which loads progress and runs a pending
            // reset.
            SteamUserStats.RequestCurrentStats();

            SteamDebug("<b>Steam persona name:</b> " + steamPersonaName + " <b>SteamID: </b>: " + steamID.m_SteamID);

        }
        else
        {
            SteamDebug("<b>Steam manager isn't initizialised yet</b>");
        }

    }


    /// <summary>
    /// Rebuilds friendlist from immediate friends, keyed by persona name; two friends with the same
    /// name make Dictionary.Add throw.
    /// </summary>
    public void GetSteamFriends()
    {
        if (CanUseSteam())
        {
            friendCount = SteamFriends.GetFriendCount(EFriendFlags.k_EFriendFlagImmediate);
            if (friendlist == null)
            {
                friendlist = new Dictionary<string, EPersonaState>();
            }
            else friendlist.Clear();

            for (int i = 0; i < friendCount; i++)
            {
                CSteamID tempID = SteamFriends.GetFriendByIndex(i, EFriendFlags.k_EFriendFlagImmediate);
                friendlist.Add(SteamFriends.GetFriendPersonaName(tempID), SteamFriends.GetFriendPersonaState(tempID));
            }
        }
    }


    /// <summary>
    /// Zeroes the per-achievement stat, for example "STAT_ACH_Win_Online_10"; nothing is stored and
    /// the cached curProgress keeps its value.
    /// </summary>
    public void ResetProgressOf(Achievements achievement)
    {
        Reset("STAT_" + achievement.ToString());
    }

    public void ResetStat(Stat stat)
    {
        Reset(stat.ToString());
    }

    private void Reset(string stat)
    {
        SteamUserStats.SetStat(stat, 0);
    }

    /// <summary>
    /// The player count is delivered to OnNumberOfCurrentPlayers once the call bound to this handle
    /// completes.
    /// </summary>
    public void GetNumberOfCurrentPlayers()
    {
        if (CanUseSteam())
        {
            SteamAPICall_t handle = SteamUserStats.GetNumberOfCurrentPlayers();
            numberOfCurrentPlayers.Set(handle, null);
            SteamDebug("Called GetNumberOfCurrentPlayers()");
        }
    }

    private void SteamDebug(object debugMsg)
    {
        if(debug)
            Debug.Log("<color=#228800><b>STEAM.Log: </b></color>" + debugMsg.ToString());
    }

    /// <summary>
    /// The stat must be one of the entries in stats, since GetStat returns null otherwise. Cached
    /// progress 3 plus 1 writes 4 to "STAT_Win_Online" and stores it.
    /// </summary>
    public void StatProgressed(Stat stat, int progress = 1)
    {
        SteamDebug("Progress for stat: " + stat + " (Progress: " + progress + ")");
        SteamStat temp = GetStat(stat);
        temp.progress += progress;

        SaveProgress(stat.ToString(), temp.progress);
    }


    /// <summary>
    /// Passing store false lets a caller batch several changes before one StoreStats. Unlocking
    /// happens after a store completes, through OnUserStatsStored and EvaluateAchievements.
    /// </summary>
    public void AchievementProgressed(Achievements achievementType, int progress = 1, bool store = true)
    {
        if (!CanUseSteam())
        {
            SteamDebug("Steam manager is either not initialized or running");
            return;
        }

        Achievement temp = GetAchievement(achievementType);

        if (temp != null)
        {
            SteamDebug("Found achievement: " + temp.achievementName);
            SteamDebug("Old progress: " + temp.curProgress + "/" + temp.maxProgress);

            // Progress is not capped: 11 on a maximum of 10 is written as is, and
            // EvaluateAchievements only checks for at least the maximum.
            temp.curProgress += progress;

            SteamDebug("New progress: " + temp.curProgress + "/" + temp.maxProgress);

            SaveProgress("STAT_" + temp.achievementID.ToString(), temp.curProgress, store);
        }else
        {
            SteamDebug("Couldn't find achievement: " + achievementType);
        }

    }
    /// <summary>
    /// For example, ACH_Win_Online_10 at 10/10 and not yet achieved makes this ask Steam, and it is
    /// unlocked only if Steam reports it still locked.
    /// </summary>
    private void EvaluateAchievements()
    {
        SteamDebug("Evaluate achievements");
        foreach(var ach in achievements)
        {
            if (ach.Value.curProgress >= ach.Value.maxProgress && !ach.Value.achieved)
            {
                bool unlocked = false;
                uint time = 0;
                SteamUserStats.GetAchievementAndUnlockTime(ach.Value.achievementID.ToString(), out unlocked, out time);


                if (!unlocked)
                    UnlockAchievement(ach.Value);
            }
        }
    }

    /// <summary>
    /// Linear search of stats; returns null for a stat not in the list, such as Invalid.
    /// </summary>
    SteamStat GetStat(Stat statType)
    {
        for(int i = 0; i < stats.Count; i++)
        {
            if (stats[i].stat == (statType))
            {
                return stats[i];
            }
        }

        return null;
    }

    /// <summary>
    /// Scans values rather than using the key; TEST_ACHIEVEMENT has no entry, so it returns null.
    /// </summary>
    Achievement GetAchievement(Achievements achievementType)
    {
        foreach(var ach in achievements)
        {
            if(ach.Value.achievementID == achievementType)
            {
                return ach.Value;
            }
        }
        SteamDebug("Couldn't find following achievement: " + achievementType);
        return null;
    }



    //-----------------------Callbacks---------------------
    private void UnlockAchievement(Achievement achievement)
    {

        // Marked before calling Steam, so the evaluation run by the store this triggers does not
        // unlock it a second time.
        achievement.achieved = true;

        //mark it down
        SteamDebug("Unlocked achievement: " + achievement.achievementName);
        // Unlock achievement
        bool success = SteamUserStats.SetAchievement(achievement.achievementID.ToString());
        SteamDebug("Successfully set to achieved in manager: " + success);
        // Store stats and achievements in RAM
        StoreStats();
    }

    private void OnGameOverlayActivated(GameOverlayActivated_t callback)
    {
        if (CanUseSteam())
        {
            if (callback.m_bActive != 0)
                SteamDebug("Steam Overlay has been activated");
            else
                SteamDebug("Steam Overlay has been closed");
        }
    }

    private void OnNumberOfCurrentPlayers(NumberOfCurrentPlayers_t callback, bool bIOFailure)
    {
        if (CanUseSteam())
        {
            if (callback.m_bSuccess != 1 || bIOFailure)
            {
                SteamDebug("There was an error retrieving the NumberOfCurrentPlayers.");
            }
            else
            {
                SteamDebug("The number of players playing your game: " + callback.m_cPlayers);
            }
        }
    }

    /// <summary>
    /// Every completed StoreStats ends here. The store inside UnlockAchievement brings another
    /// pass, which stops because achieved is already true.
    /// </summary>
    private void OnUserStatsStored(UserStatsStored_t callback)
    {

        SteamDebug("OnUserStatsStored callback: Result: " + callback.m_eResult.ToString() + " gameID: " + callback.m_nGameID);
        PrintStats();
        EvaluateAchievements();

    }

    /// <summary>
    /// Builds one log message listing every achievement's progress and every stat's cached
    /// progress.
    /// </summary>
    public void PrintStats()
    {
        string debugMessage = string.Empty;

        debugMessage += "\n<u>ACHIEVEMENTS</u>\n\n";

        foreach(var ach in achievements)
        {
            debugMessage += ach.Value.achievementName + " -> Progress: " + ach.Value.curProgress + "/" + ach.Value.maxProgress + " Achieved: " + ach.Value.achieved + "\n";
        }

        debugMessage += "\n\n<u>STATS</u>\n\n";

        for(int i = 0; i < stats.Count; i++)
        {
            debugMessage += stats[i].stat + " -> Progress: " + stats[i].progress + "\n";
        }

        SteamDebug("<b><u>STEAM_USER_STATS</u></b>\n" + debugMessage);

     }

    private void OnUserAchievementsStored(UserAchievementStored_t callback)
    { 

    }

    /// <summary>
    /// On a successful result for this game, each achievement takes its display name, description,
    /// stored progress and earned flag from Steam, then each stat reloads its progress. Exceptions
    /// are caught, so the summary log and a pending reset still run.
    /// </summary>
    private void OnUserStatsReceived(UserStatsReceived_t callback)
    {
        
        SteamDebug("Stats received from STEAM");
        if (CanUseSteam())
        {
            // we may get callbacks for other games' stats arriving, ignore them
            if (gameID.m_GameID == callback.m_nGameID)
            {
                if (EResult.k_EResultOK == callback.m_eResult)
                {
                    try
                    {
                        foreach (var achievement in achievements)
                        {
                            if(debug)
                                Debug.Log("Get achievement info for " + achievement.Value.achievementID);

                            bool earned = false;
                            bool success = SteamUserStats.GetAchievement(achievement.Value.achievementID.ToString(), out earned);

                            if (success)
                            {
                                achievement.Value.achievementName = SteamUserStats.GetAchievementDisplayAttribute(achievement.Value.achievementID.ToString(), "name");
                                achievement.Value.description = SteamUserStats.GetAchievementDisplayAttribute(achievement.Value.achievementID.ToString(), "desc");

                                if(debug)
                                    Debug.Log("Loaded progress for: " + achievement.Value.achievementName + ": " + LoadProgress("STAT_" + achievement.Value.achievementID.ToString()));

                                // LoadProgress returns -1 when Steam has no such stat, so
                                // curProgress can read -1.
                                achievement.Value.curProgress = LoadProgress("STAT_" + achievement.Value.achievementID.ToString());
                                achievement.Value.achieved = earned;
                                
                                if(debug)
                                    achievement.Value.Debug();

                            }
                            else
                            {
                                SteamDebug("<color=#FF0000>SteamUserStats.GetAchievement failed for Achievement:</color> " + achievement.Value.achievementID + "\n<b>Is it registered in the Steam Partner site?</b>");
                            }

                        }

                        for (int i = 0; i < stats.Count; i++)
                        {
                            stats[i].progress = LoadProgress(stats[i].stat.ToString());
                        }
                    }
                    catch (Exception ex)
                    {
                        SteamDebug("Error when loading achievement: " + ex.Message);
                    }
                    

                    SteamDebug("Check loaded achievements");
                    string debugMsg = "Loaded achievements:\n\n";
                    foreach (var ach in achievements)
                    {
                        debugMsg += "Achievement: " + ach.Value.achievementName + " achieved: " + ach.Value.achieved + "\n";
                    }
                    SteamDebug(debugMsg);

                    // The reset waits until stats have arrived. ResetAchievementStats requests
                    // them again and this handler reruns with the flag cleared, so the reset
                    // happens only once.
                    if (pendingReset)
                    {
                        pendingReset = false;
                        ResetAchievementStats(true);
                    }

                }
                else
                {
                    SteamDebug("RequestStats - failed: " + callback.m_eResult);
                }
            }
        }

        // This check runs whatever the game id or result.
        if (reseted)
        {
		    SteamUserStats.StoreStats();
		    reseted = false;
        }

    }

    private bool CanUseSteam()
    {
        return SteamManager.Initialized && SteamAPI.IsSteamRunning() ? true : false;
    }

    /// <summary>
    /// ResetAllStats(true) clears achievements on Steam as well. Local progress and flags are
    /// zeroed to match, then stats are stored and requested again so the tables reload.
    /// </summary>
    public void ResetAchievementStats(bool resetAchToo)
    {
        SteamUserStats.ResetAllStats(true);
        foreach (var ach in achievements)
        {
            ach.Value.curProgress = 0;
            ach.Value.achieved = false;
        }

        for(int i = 0; i < stats.Count; i++)
        {
            stats[i].progress = 0;
        }

        // Store stats in RAM
        StoreStats();

        // Reload stats and achievements
        SteamUserStats.RequestCurrentStats();
    }

    /// <summary>
    /// store false only writes the stat locally through SetStat.
    /// </summary>
    private void SaveProgress(string stat, int progress, bool store = true)
    {
        SteamDebug("Set stat for: " + stat);
        SteamUserStats.SetStat(stat, progress);

        if (store)
            StoreStats();
    }

    /// <summary>
    /// Returns -1 instead of 0 on failure, so a missing stat can be told apart from a zero.
    /// </summary>
    private int LoadProgress(string stat)
    {
        int temp = 0;
        if (SteamUserStats.GetStat(stat, out temp))
            return temp;
        else return -1;
    }

    /// <summary>
    /// Each time Steam's StoreStats returns false, this calls itself again until it returns true.
    /// </summary>
    public void StoreStats()
    {
       if(!SteamUserStats.StoreStats())
        {
            SteamDebug("Couldn't store the progress, try again.");
            StoreStats();
        }
    }

    /// <summary>
    /// Several achievements share one stat; for example, ACH_Win_Online_10, _100 and _500 all map
    /// to STAT_Win_Online. Story, New_Aspirant and tournament achievements give Invalid.
    /// </summary>
    private Stat GetStat(Achievements type)
    {
        switch (type)
        {
            case Achievements.ACH_Flawless_Victory: return Stat.STAT_Flawless_Victory;
            case Achievements.ACH_Obtain_Different_Cards_40:
            case Achievements.ACH_Obtain_Different_Cards_80: return Stat.STAT_Different_Cards;
            case Achievements.ACH_Win_Online_9Kings_5: return Stat.STAT_Win_Online_9Kings;
            case Achievements.ACH_Win_Online_10:
            case Achievements.ACH_Win_Online_100:
            case Achievements.ACH_Win_Online_500: return Stat.STAT_Win_Online;
            case Achievements.ACH_Win_Online_Gear_5: return Stat.STAT_Win_Online_Gearwork;
            case Achievements.ACH_Win_Online_Ministry_5: return Stat.STAT_Win_Online_Ministry;
            case Achievements.ACH_Win_online_Phoenix_5: return Stat.STAT_Win_Online_Phoenix;
            default: return Stat.Invalid;
        }
    }


    //All achievements that will be added to the steam page
    public enum Achievements : uint
    {
        Invalid,
        ACH_Welcome_To_The_Sprawl,
        ACH_Chapter_1,
        ACH_Deadcross_has_fallen,
        ACH_Meet_Black_Jack,

        ACH_Win_Online_10,
        ACH_Win_Online_100,
        ACH_Win_Online_500,

        ACH_Win_Online_9Kings_5,
        ACH_Win_online_Phoenix_5,
        ACH_Win_Online_Gear_5,
        ACH_Win_Online_Ministry_5,

        ACH_Obtain_Different_Cards_40,
        ACH_Obtain_Different_Cards_80,

        ACH_Flawless_Victory,
        ACH_New_Aspirant,

        ACH_Win_Same_Tournament_3,
        ACH_Win_Same_Tournament_5,

        /// <summary>
        /// Has no entry in the achievement table, so AchievementProgressed only logs that it wasn't
        /// found.
        /// </summary>
        TEST_ACHIEVEMENT,
    }

    //Wraper class for stats
    private class SteamStat
    {
        public Stat stat;
        public int progress;

        public SteamStat(Stat stat, int progress)
        {
            this.stat = stat;
            this.progress = progress;
        }
    }

    //My Achievement class
    [System.Serializable]
    public class Achievement
    {
        public Achievements achievementID;
        public Stat stat;
        public string achievementName;
        public string description;
        public bool achieved;
        public int maxProgress;
        public int curProgress;

        /// <summary>
        /// Reads the static steamController, so it must be built after that has been assigned.
        /// achieved stays false until OnUserStatsReceived loads it.
        /// </summary>
        public Achievement(Achievements achievementID, int maxProgress)
        {
            this.achievementID = achievementID;
            this.maxProgress = maxProgress;
            achieved = false;
            stat = steamController.GetStat(achievementID);
        }

        public void Debug()
        {
            if(SteamController.debug)
            {
                UnityEngine.Debug.Log("<b>" + achievementName + "</b>\n" +
                    "Desc: " + description + "\n" +
                    "Achieved: " + achieved + "\n" +
                    "Progress: " + curProgress + "\n" +
                    "Max progress" + maxProgress + "\n\n");
            }
        }

    }
 
    /// <summary>
    /// The returned list is new on each call, but it holds the same Achievement objects, so changes
    /// to them affect the controller's table.
    /// </summary>
    public List<Achievement> GetAchList()
    {
        List<Achievement> achList = new List<Achievement>();
        foreach(var achievement in achievements)
        {
            achList.Add(achievement.Value);
        }
         
        return achList;
    }

}
