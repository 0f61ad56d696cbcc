using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using Steamworks;

/// <summary>
/// Singleton that starts the Steamworks API, loads achievement and stat progress from Steam, and
/// writes it back. Awake fills the achievement and stat lists only when Steam is usable, so most
/// lookups find nothing otherwise.
/// </summary>
[DisallowMultipleComponent]

public class SteamManager : MonoBehaviour {
  //-----------------------
  // PUBLIC VARS
  //-----------------------

  public string GameName;
  public string UserConfiguredName;
  public string AppID;


	//------------------------------------------------------
	// SINGLETON PATTERN... use SteamManager.Instance to access. See also Awake().
	//------------------------------------------------------
	private static SteamManager s_instance;
  private SteamController steamController;
  
  /// <summary>
  /// Becomes true only after SteamAPI.Init succeeds. A failed Init therefore leaves a later manager
  /// free to try again, but a second successful start in one session throws in Awake.
  /// </summary>
  static private bool s_EverInialized = false;

	private bool m_bInitialized = false;

	//-----------------------------------------
	// PUBLIC INTERFACE:
	//-----------------------------------------


	static public SteamManager Instance {
		get {
			if (s_instance == null) {
				// AddComponent runs Awake right away, and Awake sets s_instance. Reading Instance
				// when no manager exists therefore creates and initializes one.
				return new GameObject("SteamManager").AddComponent<SteamManager>();
			} else {
				return s_instance;
			}
		}
	}

	/// <summary>
	/// This goes through Instance, so reading Initialized, or calling CanUseSteam, can create a
	/// manager as a side effect.
	/// </summary>
	static public bool Initialized {
		get {
			return Instance.m_bInitialized;
		}
	}

  /// <summary>
  /// This also acts as the flag that keeps OnEnable from registering the warning hook more than
  /// once.
  /// </summary>
  private SteamAPIWarningMessageHook_t m_SteamAPIWarningMessageHook;
	private static void SteamAPIDebugTextHook(int nSeverity, System.Text.StringBuilder pchDebugText) {
		Debug.LogWarning(pchDebugText);
	}

  // STEAM VALUES
  static string steamPersonaName;
	public static string SteamUserName {
		get { return steamPersonaName; }
	}

  static CSteamID steamID;
  public static ulong SteamID {
		get { return steamID.m_SteamID; }
	} 
  
  int friendCount;
  CGameID gameID;
	public ulong GameID {
		get { return gameID.m_GameID; }
	}

  public static bool debug = true;


  Dictionary<string, EPersonaState> friendlist;

  public bool reseted = false;

  public static bool ResetAllAchievements;


  /// <summary>
  /// Gets the users configured language
  /// </summary>
  /// <value>The language.</value>
  public string GameLanguage {
		get {
      SteamDebug("Current game language: " + SteamApps.GetCurrentGameLanguage());
			// Returns an empty string when Steam is unusable. Any language other than "japanese"
			// maps to "EN".
			if(CanUseSteam()) {
        switch(SteamApps.GetCurrentGameLanguage()) {
					case "english": 
						return "EN";

					case "japanese": 
						return "JP";

					default: 
					  return "EN";
				}
			}
			return string.Empty;
		}
	}

  [System.Serializable]
  public class SteamStat {
    public Stat stat;
    public int progress;

    public SteamStat(Stat stat, int progress) {
      this.stat = stat;
      this.progress = progress;
    }
  }
  /// <summary>
  /// Each name is passed to Steam as the achievement API name, and "STAT_" plus the name is its
  /// progress stat. Renaming a member changes both keys.
  /// </summary>
  public enum Achievements {
    Invalid,
    OBTAIN_UMBRELLA,
    OBTAIN_FLUTE,
    OBTAIN_HAMSA,
    OBTAIN_KNIFE,
    OBTAIN_LANTERN,
    FINISH_INTRO,
    FINISH_MALL,
    FINISH_WILDERNESS,
    FINISH_SHOTENGAI,
    FINISH_MONOKO,
    FINISH_SCHOOL,
    FINISH_DOCKS,
    FINISH_HEART,
    FINISH_CREDITS,
    FINISH_DOCKS_NO_KILLS,
    STARE_UFO,
    PLAY_NASU,
    NASU_HISCORE,
    AOONI_FIRST_STAGE,
    KILL_NPC,
    GET_JELLYFISH,
    GET_ALL_JELLYFISH,
    SECRET_ENDING,
    GET_100_PERCENT
  }

  /// <summary>
  /// Names are used directly as Steam stat keys. Awake adds one SteamStat for every name, Invalid
  /// included.
  /// </summary>
  public enum Stat {
    Invalid,
    TEST_STAT,
    TEST_STAT2
  }

  [System.Serializable]
  public class Achievement {
    public Achievements achievementID;
    public Stat stat;

    public string achievementName;
    public string description;
    public bool achieved;

    /// <summary>
    /// Unlock threshold. Every entry built in Awake uses 1, so a single progress step unlocks it.
    /// </summary>
    public int maxProgress;

    /// <summary>
    /// Set to -1 when loading the stat fails. That value stays below any positive threshold.
    /// </summary>
    public int curProgress;

    public Achievement(Achievements achievementID, int maxProgress) {
      this.achievementID = achievementID;
      this.maxProgress = maxProgress;
      achieved = false;

      // Runs while Awake builds the list, so s_instance must already point to this manager.
      // GetStat(Achievements) always yields Stat.Invalid.
      stat = SteamManager.Instance.GetStat(achievementID);
    }

    public void Debug() {
      if(debug)
        UnityEngine.Debug.Log("<b>" + achievementName + "</b>\nDesc: " + description + "\nAchieved: " + achieved + "\nProgress: " + curProgress + "\nMax progress" + maxProgress + "\n\n");
    }
  }

  /// <summary>
  /// Returns the live list. Changes made by the caller affect the manager.
  /// </summary>
  public List<Achievement> GetAchList() {
		return achievements;
	}
  /// <summary>
  /// Update progress or add new stat
  /// </summary>
  /// <param name="stat">Stat type</param>
  public void StatProgressed(Stat stat, int progress = 1) {
    SteamDebug("Progress for stat: " + stat + " (Progress: " + progress + ")");
    // GetStat returns null for a stat not in the list. The stat must exist, which Awake ensures
    // only when Steam was usable. The value is saved under the bare stat name and stored
    // immediately.
    SteamStat s = GetStat(stat);
    s.progress += progress;

    SaveProgress(stat.ToString(), s.progress);
  }
  ///
  /// <summary>
  /// Update achievement
  /// </summary>
  /// <param name="achievementType">Achievement type</param>
  public void AchievementProgressed(Achievements achievementType, int progress = 1, bool store = true) {
    // Only the stat is updated here. The unlock happens later, in EvaluateAchievements, once Steam
    // reports the stored stats. With store false nothing is stored, so evaluation waits for the
    // next store. Example: curProgress 0, maxProgress 1, progress 1 gives 1 >= 1, and the
    // achievement unlocks on that callback.
    if(!CanUseSteam()) {
      SteamDebug("Steam manager is either not initialized or running");
      return;
    }
    Achievement acc = GetAchievement(achievementType);

    if(acc != null) {
      SteamDebug("Found achievement: " + acc.achievementName);

      SteamDebug("Old progress: " + acc.curProgress + "/" + acc.maxProgress);
      acc.curProgress += progress;
      SteamDebug("New progress: " + acc.curProgress + "/" + acc.maxProgress);
      SaveProgress("STAT_" + acc.achievementID.ToString(), acc.curProgress, store);
    }
    else {
      SteamDebug("Couldn't find achievement: " + achievementType);
    }
  }

  /// <summary>
  /// Called from OnUserStatsStored. Unlocking stores stats again and re-enters this method.
  /// Achieved is already set by then, so the entry is skipped the second time.
  /// </summary>
  private void EvaluateAchievements() {
    SteamDebug("Evaluate achievements");
    foreach(Achievement ach in achievements) {
      if(ach.curProgress >= ach.maxProgress && !ach.achieved) {
        bool alreadyAchieved = false;
        uint unlockTime = 0;
        // The return value is ignored. If the call fails, alreadyAchieved stays false and the
        // unlock is attempted.
        SteamUserStats.GetAchievementAndUnlockTime(ach.achievementID.ToString(), out alreadyAchieved, out unlockTime);
        if(!alreadyAchieved)
          UnlockAchievement(ach);
      }
    }
  }

  private SteamStat GetStat(Stat statType) {
      for (int i = 0; i < stats.Count; i++) {
        if (stats[i].stat == statType)
          return stats[i];
      }

      return null;
  }

  /// <summary>
  /// Returns null, with a log message, for Invalid or for any type when the list was never filled.
  /// </summary>
  public Achievement GetAchievement(Achievements achievementType) {
        foreach(Achievement ach in achievements) {
          if(ach.achievementID == achievementType) return ach;
        }

        SteamDebug("Couldn't find following achievement: " + achievementType);

        return null;
  }

  private void UnlockAchievement(Achievement achievement) {
    // Set before StoreStats so the re-entered evaluation does not unlock the same entry again.
    achievement.achieved = true;

    SteamDebug("Unlocked achievement: " + achievement.achievementName);

    bool success = SteamUserStats.SetAchievement(achievement.achievementID.ToString());
    SteamDebug("Successfully set to achieved in manager: " + success);

    StoreStats();
  }

  public void UnlockAchievement(Achievements achievement) {
    // DRM-free builds never unlock achievements.
    if(BuildIsDRMFreeVersion) {
      return;
    }

    if(achievements == null || achievements.Count == 0) {
      Debug.LogError("Steam achievements are not ready, maybe Steam isn't running, or there is a problem with the achievement list, so no achievement will be set.");
      return;
    }


    
    // Achievements.Invalid is never in the list. For it GetAchievement returns null, and the
    // private overload needs a non-null entry.
    UnlockAchievement(Instance.GetAchievement(achievement));
    }


    private void OnGameOverlayActivated(GameOverlayActivated_t callback) {
      if(CanUseSteam()) {
        if(callback.m_bActive != 0) {
          SteamDebug("Steam Overlay has been activated");
        } else {
          SteamDebug("Steam Overlay has been closed");
        }
      }
    }

    private void OnNumberOfCurrentPlayers(NumberOfCurrentPlayers_t callback, bool bIOFailure) {
      if(CanUseSteam()) {
        if(callback.m_bSuccess != 1 || bIOFailure) {
          SteamDebug("There was an error retrieving the NumberOfCurrentPlayers.");
        } else {
          SteamDebug("The number of players playing your game: " + callback.m_cPlayers);
        }
      }
    }

    private void OnUserStatsStored(UserStatsStored_t callback) {
      SteamDebug("OnUserStatsStored callback: Result: " + callback.m_eResult.ToString() + " gameID: " + callback.m_nGameID);
      PrintStats();
      EvaluateAchievements();
    }

    public void PrintStats() {
      string output = string.Empty;
      output += "\n<u>ACHIEVEMENTS</u>\n\n";
      foreach(Achievement ach in achievements) {
        output += ach.achievementName + " -> Progress: " + ach.curProgress + "/" + ach.maxProgress  + " Achieved: " + ach.achieved + "\n";
      }

      output += "\n\n<u>STATS</u>\n\n";
      for (int i = 0; i < stats.Count; i++) {
        output += stats[i].stat + " -> Progress: " + stats[i].progress + "\n";
      }

      SteamDebug("<b><u>STEAM_USER_STATS</u></b>\n" + output);
    }

    private void OnUserAchievementsStored(UserAchievementStored_t callback) {
    }

    /// <summary>
    /// Set in the inspector. It skips both the restart check in Awake and achievement unlocking.
    /// </summary>
    [SerializeField]
    bool BuildIsDRMFreeVersion;

    private void OnUserStatsReceived(UserStatsReceived_t callback) {
      SteamDebug("Stats received from STEAM");
      // Callbacks for other game IDs are ignored. An exception inside the try stops loading of the
      // remaining entries.
      if(CanUseSteam() && (ulong) gameID == callback.m_nGameID) {
        if(callback.m_eResult == EResult.k_EResultOK) {
          try {
          for (int i = 0; i < achievements.Count; i++) {
            if(SteamController.debug) UnityEngine.Debug.Log("Get achievement info for " + achievements[i].achievementID );
            bool isUnlocked = false;
            bool successGet = SteamUserStats.GetAchievement(achievements[i].achievementID.ToString(), out isUnlocked);
            if(successGet) {
              achievements[i].achievementName = SteamUserStats.GetAchievementDisplayAttribute(achievements[i].achievementID.ToString(), "name");
              achievements[i].description = SteamUserStats.GetAchievementDisplayAttribute(achievements[i].achievementID.ToString(), "desc");
              if(SteamController.debug) UnityEngine.Debug.Log("Loaded progress for: " + achievements[i].achievementName + ": " + LoadProgress("STAT_" + achievements[i].achievementID.ToString()));
              // Entries whose GetAchievement call failed keep a null name and their previous
              // progress.
              achievements[i].curProgress = LoadProgress("STAT_" + achievements[i].achievementID.ToString());
              achievements[i].achieved = isUnlocked;

              if(SteamController.debug) achievements[i].Debug();
            }
            else {
              SteamDebug("<color=#FF0000>SteamUserStats.GetAchievement failed for Achievement:</color> " + achievements[i].achievementID + "\n<b>Is it registered in the Steam Partner site?</b>");
            }
          }

          for (int i = 0; i < stats.Count; i++) {
            stats[i].progress = LoadProgress(stats[i].stat.ToString());
          }

          } catch(Exception ex) {
            SteamDebug("Error when loading achievement: " + ex.Message);
          }

          SteamDebug("Check loaded achievements");
          string output = "Loaded achievements:\n\n";

          foreach(Achievement ach in achievements) {
            output += "Achievement: " + ach.achievementName + " achieved: " + ach.achieved + "\n";
          }

          SteamDebug(output);


        }
        else {
          SteamDebug("RequestStats - failed: " + callback.m_eResult);
        }
      }

      // Runs for every received callback, including failed or foreign ones, and clears the flag
      // after one store.
      if(reseted) {
        SteamUserStats.StoreStats();
        reseted = false;
      }
    }

    /// <summary>
    /// Checks whether the achievements can be written and the steam client is initialized and running
    /// </summary>
    /// <returns><c>true</c> if this instance is achieved status valid; otherwise, <c>false</c>.</returns>
    private  bool CanUseSteam() {
      return (Initialized && SteamAPI.IsSteamRunning()) ? true : false;
    }

    public void ResetAchievementStats(bool resetAchToo) {
      // The true argument also asks Steam to clear achievements, whatever resetAchToo is.
      // resetAchToo only adds the per-achievement ClearAchievement calls.
      SteamUserStats.ResetAllStats(true);

      foreach(Achievement ach in achievements) {
        ach.curProgress = 0;
        ach.achieved = false;

        if(resetAchToo)
          SteamUserStats.ClearAchievement(ach.achievementID.ToString());
      }

      for (int i = 0; i < stats.Count; i++) {
        stats[i].progress = 0;
      }

      StoreStats();
      // Reloading fires OnUserStatsReceived, which overwrites the in-memory values with what Steam
      // holds.
      SteamUserStats.RequestCurrentStats();
    }

    public void ResetAchievement(Achievements achievement) {
      // The achievement must be in the list, since a null result is dereferenced.
      Achievement ach = GetAchievement(achievement);
      ach.achieved = false;
      ach.curProgress = 0;

      SteamUserStats.ClearAchievement(ach.achievementID.ToString());

      StoreStats();
      SteamUserStats.RequestCurrentStats();
    }


    private void Awake() {
      // Only allow one instance of SteamManager.
      if (s_instance != null) {
        Destroy(gameObject);
        return;
      }
      s_instance = this;

      if (s_EverInialized) {
        // This is almost always an error. The most common case where this happens is when SteamManager gets destroyed because of Application.Quit(), and then some Steamworks code in some other OnDestroy gets called afterwards, creating a new SteamManager. You should never call Steamworks from OnDestroy().

        throw new System.Exception("Tried to Initialize the SteamAPI twice in one session!");
      }

      // Initialize Steamworks.
      DontDestroyOnLoad(gameObject);

      if (!Packsize.Test()) {
        Debug.LogError("[Steamworks.NET] Packsize Test returned false, the wrong version of Steamworks.NET is being run in this platform.", this);
      }

      if (!DllCheck.Test()) {
        Debug.LogError("[Steamworks.NET] DllCheck Test returned false, One or more of the Steamworks binaries seems to be the wrong version.", this);
      }

      try {
        // If Steam is not running or the game wasn't started through Steam, SteamAPI_RestartAppIfNecessary starts the 
        // Steam client and also launches this game again if the User owns it. This can act as a rudimentary form of DRM.
        if (!BuildIsDRMFreeVersion && SteamAPI.RestartAppIfNecessary(new AppId_t(774811))) {
          // True means Steam will relaunch the game itself, so this process only quits.
          Application.Quit();
          return;
        }
      }
      catch (System.DllNotFoundException e) {	// We catch this exception here, as it will be the first occurance of it.
        Debug.LogError("[Steamworks.NET] Could not load [lib]steam_api.dll/so/dylib. It's likely not in the correct location. Refer to the README for more details.\n" + e, this);

        Application.Quit();
        return;
      }

      // Initializes the Steamworks API.
      // If this returns false then this indicates one of the following conditions:
      // [*] The Steam client isn't running. A running Steam client is required to provide implementations of the various Steamworks interfaces.
      // [*] The Steam client couldn't determine the App ID of game. If you're running your application from the executable or debugger directly then you must have a [code-inline]steam_appid.txt[/code-inline] in your game directory next to the executable, with your app ID in it and nothing else. Steam will look for this file in the current working directory. If you are running your executable from a different directory you may need to relocate the [code-inline]steam_appid.txt[/code-inline] file.
      // [*] Your application is not running under the same OS user context as the Steam client, such as a different user or administration access level.
      // [*] Ensure that you own a license for the App ID on the currently active Steam account. Your game must show up in your Steam library.
      // [*] Your App ID is not completely set up, i.e. in Release State: Unavailable, or it's missing default packages.
      // Valve's documentation for this is located here:
      // https://partner.steamgames.com/documentation/bootstrap_error

      m_bInitialized = SteamAPI.Init();

      if (!m_bInitialized) {
        Debug.LogError("[Steamworks.NET] SteamAPI_Init() failed. Refer to Valve's documentation or the comment above this line for more information.", this);

        return;
      }

      // Set only after a successful Init.
      s_EverInialized = true;
      #region STEAM_LOGIC
      if (CanUseSteam()) {
        // Runs before the lists below are built. It can clear only Steam-side data and whatever
        // the inspector lists held.
        if (ResetAllAchievements) {
            ResetAchievementStats(true);
          }

        steamPersonaName = SteamFriends.GetPersonaName();
        steamID = SteamUser.GetSteamID();

        gameID = new CGameID(SteamUtils.GetAppID());

        AppID = gameID.AppID().m_AppId.ToString();

        string[] statsString = Enum.GetNames(typeof(Stat));

        foreach(string s in statsString) {
          // Appended, not replaced, so inspector entries stay and duplicates are possible. GetStat
          // returns the first match.
          stats.Add(new SteamStat((Stat)Enum.Parse(typeof(Stat), s), 0));
        }

        // Replaces any inspector-defined list entirely.
        achievements = new List<Achievement>() {
          new Achievement(Achievements.OBTAIN_UMBRELLA, 1),
          new Achievement(Achievements.OBTAIN_FLUTE, 1),
          new Achievement(Achievements.OBTAIN_HAMSA, 1),
          new Achievement(Achievements.OBTAIN_KNIFE, 1),
          new Achievement(Achievements.OBTAIN_LANTERN, 1),
          new Achievement(Achievements.FINISH_INTRO, 1),
          new Achievement(Achievements.FINISH_MALL, 1),
          new Achievement(Achievements.FINISH_WILDERNESS, 1),
          new Achievement(Achievements.FINISH_SHOTENGAI, 1),
          new Achievement(Achievements.FINISH_MONOKO, 1),
          new Achievement(Achievements.FINISH_SCHOOL, 1),
          new Achievement(Achievements.FINISH_DOCKS, 1),
          new Achievement(Achievements.FINISH_HEART, 1),
          new Achievement(Achievements.FINISH_CREDITS, 1),
          new Achievement(Achievements.FINISH_DOCKS_NO_KILLS, 1),
          new Achievement(Achievements.STARE_UFO, 1),
          new Achievement(Achievements.PLAY_NASU, 1),
          new Achievement(Achievements.NASU_HISCORE, 1),
          new Achievement(Achievements.AOONI_FIRST_STAGE, 1),
          new Achievement(Achievements.KILL_NPC, 1),
          new Achievement(Achievements.GET_JELLYFISH, 1),
          new Achievement(Achievements.GET_ALL_JELLYFISH, 1),
          new Achievement(Achievements.SECRET_ENDING, 1),
          new Achievement(Achievements.GET_100_PERCENT, 1)
        };

        // Callbacks
        gameOverlayActivated = Callback<GameOverlayActivated_t>.Create(OnGameOverlayActivated);

        // Gets the number of users playing right now
        numberOfCurrentPlayers = CallResult<NumberOfCurrentPlayers_t>.Create(OnNumberOfCurrentPlayers);
        
        // Gets the achievement stats
        userStatsReceived = Callback<UserStatsReceived_t>.Create(OnUserStatsReceived); //gets called when steam has loaded the stats we want so we can finally access them
        
        // Store the stats
        onUserStatsStoredResponse = Callback<UserStatsStored_t>.Create(OnUserStatsStored);
        onUserAchievementStoredResponse = Callback<UserAchievementStored_t>.Create(OnUserAchievementsStored);

        // Requested after the callbacks are registered, so the received-stats result has a handler
        // when RunCallbacks delivers it.
        SteamUserStats.RequestCurrentStats();

        SteamDebug("<b>Steam persona name:</b> " + steamPersonaName + " <b>SteamID: </b>: " + steamID.m_SteamID);
      } 
      else {
        SteamDebug("<b>Steam manager isn't initizialised yet</b>");
      }

      PrintStats();

      // Null when Steam was not usable, because the static name was never set.
      UserConfiguredName = SteamUserName;
      #endregion
    }


    // Where the achievements are stored in the inspector
    public List<Achievement> achievements = new List<Achievement>();
      
      // Where all the stats are stored in the inspector
      public List<SteamStat> stats;

    // Callbacks
    protected Callback<GameOverlayActivated_t> gameOverlayActivated;

    private void OnEnable() {

      if (s_instance == null) {
        s_instance = this;
      }

      if (!m_bInitialized)
        return;

      if (m_SteamAPIWarningMessageHook == null) {
        m_SteamAPIWarningMessageHook = SteamAPIDebugTextHook;
        SteamClient.SetWarningMessageHook(m_SteamAPIWarningMessageHook);
      }
    }

    private void Start() {
    }

    // OnDestroy gives us a chance to shutdown the Steamworks API.
    private void OnDestroy() {
      // A duplicate destroyed in Awake must neither clear the live instance nor shut Steam down.
      if (s_instance != this) {
        return;
      }

      s_instance = null;

      if (!m_bInitialized) {
        return;
      }

      SteamAPI.Shutdown();
    }

    private CallResult<NumberOfCurrentPlayers_t> numberOfCurrentPlayers;
    Callback<UserStatsReceived_t> userStatsReceived;
    Callback<MicroTxnAuthorizationResponse_t> transactionResponse;
    Callback<UserStatsStored_t> onUserStatsStoredResponse;
    Callback<UserAchievementStored_t> onUserAchievementStoredResponse;

    private void Update() {
      if (!m_bInitialized)
        return;

      // Nothing registered above fires without this. Stats would never load and achievements would
      // never be evaluated.
      SteamAPI.RunCallbacks();
    }


    public void GetSteamFriends() {
      if(CanUseSteam()) {
        friendCount = SteamFriends.GetFriendCount(EFriendFlags.k_EFriendFlagImmediate);
        if(friendlist == null) {
          friendlist = new Dictionary<string, EPersonaState>();
        }
        else {
          friendlist.Clear();
        }


        for(int i = 0; i < friendCount; i++) {
          CSteamID cId = SteamFriends.GetFriendByIndex(i, EFriendFlags.k_EFriendFlagImmediate);
          // Keyed by persona name, so friends sharing a name collapse into one entry and the last
          // one wins.
          friendlist[SteamFriends.GetFriendPersonaName(cId)] = SteamFriends.GetFriendPersonaState(cId);
        }
      }
    }

    public void ResetProgressOf(Achievements achievement) {
      Reset("STAT_" + achievement.ToString());
    }

    public void ResetStat(Stat stat) {
      Reset(stat.ToString());
    }

    void Reset(string stat) {
      // Only sets the value. It stays unsaved until the next StoreStats, and the in-memory
      // progress is left unchanged.
      SteamUserStats.SetStat(stat, 0);
    }

    public void GetNumberOfCurrentPlayers() {
      if(CanUseSteam()) {
        SteamAPICall_t handle = SteamUserStats.GetNumberOfCurrentPlayers(); // check if the user playing this game is a valid and active steam user
        numberOfCurrentPlayers.Set(handle); // Set the function to call when the server returns information

        SteamDebug("Called GetNumberOfCurrentPlayers()");
      }
    }

    private void SteamDebug(object debugMsg) {
      if(debug) {
        UnityEngine.Debug.Log("<color=#228800><b>STEAM.Log: </b></color>" + debugMsg);
      }
    }
    
    // Set the progress of an achievements stats value. This is permanent and set in Steam user stats
    private void SaveProgress(string stat, int progress, bool store = true) {
      
      SteamDebug("Set stat for: " + stat);

      SteamUserStats.SetStat(stat, progress);

      // With store false the new value waits for a later StoreStats call.
      if(store)
       StoreStats();
    }
    
    // Load the stats progress
    private int LoadProgress(string stat) {
      // Get the current progress of the achievement
      int value = 0;
      bool tmp = SteamUserStats.GetStat(stat, out value);
      if(tmp) {
        return value;
        } else {
          // -1 separates a failed read from a stored 0.
          return -1;
        }
    }

    public void StoreStats() {
        // At most four attempts in total, made back to back within this call. A final failure is
        // only logged.
        StoreStats(3);
    }

    private void StoreStats(int retriesLeft) {
        // Success here only means the request was queued. The result arrives through
        // OnUserStatsStored.
        if(!SteamUserStats.StoreStats())
        {
            SteamDebug("Couldn't store the progress, try again.");
            if(retriesLeft > 0)
                StoreStats(retriesLeft - 1);
        }
    }

    private Stat GetStat(Achievements type) {
        return Stat.Invalid;
    }
}
