// Stand-in for Steamworks.NET value types, enums and callback structs (Steamworks): the shapes SteamManager/SteamController use; written from the callers in src/.
using System;

namespace Steamworks
{
    public delegate void SteamAPIWarningMessageHook_t(int nSeverity, System.Text.StringBuilder pchDebugText);

    public struct AppId_t : IEquatable<AppId_t>
    {
        public static readonly AppId_t Invalid = new AppId_t(0x0);
        public uint m_AppId;

        public AppId_t(uint value)
        {
            m_AppId = value;
        }

        public static explicit operator AppId_t(uint value)
        {
            return new AppId_t(value);
        }

        public static explicit operator uint(AppId_t that)
        {
            return that.m_AppId;
        }

        public static bool operator ==(AppId_t x, AppId_t y)
        {
            return x.m_AppId == y.m_AppId;
        }

        public static bool operator !=(AppId_t x, AppId_t y)
        {
            return !(x == y);
        }

        public bool Equals(AppId_t other)
        {
            return m_AppId == other.m_AppId;
        }

        public override bool Equals(object other)
        {
            return other is AppId_t && this == (AppId_t)other;
        }

        public override int GetHashCode()
        {
            return m_AppId.GetHashCode();
        }

        public override string ToString()
        {
            return m_AppId.ToString();
        }
    }

    /// <summary>
    /// Only the raw 64-bit value is kept, whereas Steamworks.NET's CSteamID also splits it into
    /// account id, instance, account type and universe and offers IsValid; none of that exists
    /// here.
    /// </summary>
    public struct CSteamID : IEquatable<CSteamID>
    {
        public static readonly CSteamID Nil = new CSteamID();
        public ulong m_SteamID;

        public CSteamID(ulong ulSteamID)
        {
            m_SteamID = ulSteamID;
        }

        public static explicit operator CSteamID(ulong value)
        {
            return new CSteamID(value);
        }

        public static explicit operator ulong(CSteamID that)
        {
            return that.m_SteamID;
        }

        public static bool operator ==(CSteamID x, CSteamID y)
        {
            return x.m_SteamID == y.m_SteamID;
        }

        public static bool operator !=(CSteamID x, CSteamID y)
        {
            return !(x == y);
        }

        public bool Equals(CSteamID other)
        {
            return m_SteamID == other.m_SteamID;
        }

        public override bool Equals(object other)
        {
            return other is CSteamID && this == (CSteamID)other;
        }

        public override int GetHashCode()
        {
            return m_SteamID.GetHashCode();
        }

        public override string ToString()
        {
            return m_SteamID.ToString();
        }
    }

    /// <summary>A game id; for a plain app it is the app id in the low 24 bits with type and mod id 0.</summary>
    public struct CGameID : IEquatable<CGameID>
    {
        public ulong m_GameID;

        public CGameID(ulong GameID)
        {
            m_GameID = GameID;
        }

        public CGameID(AppId_t nAppID)
        {
            m_GameID = nAppID.m_AppId & 0xFFFFFFul;
        }

        public AppId_t AppID()
        {
            return new AppId_t((uint)(m_GameID & 0xFFFFFFul));
        }

        public static explicit operator CGameID(ulong value)
        {
            return new CGameID(value);
        }

        public static explicit operator ulong(CGameID that)
        {
            return that.m_GameID;
        }

        public static bool operator ==(CGameID x, CGameID y)
        {
            return x.m_GameID == y.m_GameID;
        }

        public static bool operator !=(CGameID x, CGameID y)
        {
            return !(x == y);
        }

        public bool Equals(CGameID other)
        {
            return m_GameID == other.m_GameID;
        }

        public override bool Equals(object other)
        {
            return other is CGameID && this == (CGameID)other;
        }

        public override int GetHashCode()
        {
            return m_GameID.GetHashCode();
        }

        public override string ToString()
        {
            return m_GameID.ToString();
        }
    }

    public struct SteamAPICall_t : IEquatable<SteamAPICall_t>
    {
        public static readonly SteamAPICall_t Invalid = new SteamAPICall_t(0x0ul);
        public ulong m_SteamAPICall;

        public SteamAPICall_t(ulong value)
        {
            m_SteamAPICall = value;
        }

        public static explicit operator SteamAPICall_t(ulong value)
        {
            return new SteamAPICall_t(value);
        }

        public static explicit operator ulong(SteamAPICall_t that)
        {
            return that.m_SteamAPICall;
        }

        public static bool operator ==(SteamAPICall_t x, SteamAPICall_t y)
        {
            return x.m_SteamAPICall == y.m_SteamAPICall;
        }

        public static bool operator !=(SteamAPICall_t x, SteamAPICall_t y)
        {
            return !(x == y);
        }

        public bool Equals(SteamAPICall_t other)
        {
            return m_SteamAPICall == other.m_SteamAPICall;
        }

        public override bool Equals(object other)
        {
            return other is SteamAPICall_t && this == (SteamAPICall_t)other;
        }

        public override int GetHashCode()
        {
            return m_SteamAPICall.GetHashCode();
        }

        public override string ToString()
        {
            return m_SteamAPICall.ToString();
        }
    }

    public struct SteamLeaderboard_t : IEquatable<SteamLeaderboard_t>
    {
        public ulong m_SteamLeaderboard;

        public SteamLeaderboard_t(ulong value)
        {
            m_SteamLeaderboard = value;
        }

        public static explicit operator SteamLeaderboard_t(ulong value)
        {
            return new SteamLeaderboard_t(value);
        }

        public static explicit operator ulong(SteamLeaderboard_t that)
        {
            return that.m_SteamLeaderboard;
        }

        public static bool operator ==(SteamLeaderboard_t x, SteamLeaderboard_t y)
        {
            return x.m_SteamLeaderboard == y.m_SteamLeaderboard;
        }

        public static bool operator !=(SteamLeaderboard_t x, SteamLeaderboard_t y)
        {
            return !(x == y);
        }

        public bool Equals(SteamLeaderboard_t other)
        {
            return m_SteamLeaderboard == other.m_SteamLeaderboard;
        }

        public override bool Equals(object other)
        {
            return other is SteamLeaderboard_t && this == (SteamLeaderboard_t)other;
        }

        public override int GetHashCode()
        {
            return m_SteamLeaderboard.GetHashCode();
        }

        public override string ToString()
        {
            return m_SteamLeaderboard.ToString();
        }
    }

    /// <summary>
    /// Only some result codes are defined, each with Steam's own number; any other code can still
    /// be cast to EResult, but it prints as its number.
    /// </summary>
    public enum EResult
    {
        k_EResultNone = 0,
        k_EResultOK = 1,
        k_EResultFail = 2,
        k_EResultNoConnection = 3,
        k_EResultInvalidPassword = 5,
        k_EResultLoggedInElsewhere = 6,
        k_EResultInvalidProtocolVer = 7,
        k_EResultInvalidParam = 8,
        k_EResultFileNotFound = 9,
        k_EResultBusy = 10,
        k_EResultInvalidState = 11,
        k_EResultInvalidName = 12,
        k_EResultInvalidEmail = 13,
        k_EResultDuplicateName = 14,
        k_EResultAccessDenied = 15,
        k_EResultTimeout = 16,
        k_EResultBanned = 17,
        k_EResultAccountNotFound = 18,
        k_EResultInvalidSteamID = 19,
        k_EResultServiceUnavailable = 20,
        k_EResultNotLoggedOn = 21,
        k_EResultPending = 22,
        k_EResultLimitExceeded = 25,
        k_EResultRevoked = 26,
        k_EResultExpired = 27,
        k_EResultInsufficientPrivilege = 35,
        k_EResultRateLimitExceeded = 84
    }

    [Flags]
    public enum EFriendFlags
    {
        k_EFriendFlagNone = 0x00,
        k_EFriendFlagBlocked = 0x01,
        k_EFriendFlagFriendshipRequested = 0x02,
        k_EFriendFlagImmediate = 0x04,
        k_EFriendFlagClanMember = 0x08,
        k_EFriendFlagOnGameServer = 0x10,
        k_EFriendFlagRequestingFriendship = 0x80,
        k_EFriendFlagRequestingInfo = 0x100,
        k_EFriendFlagIgnored = 0x200,
        k_EFriendFlagIgnoredFriend = 0x400,
        k_EFriendFlagChatMember = 0x1000,
        k_EFriendFlagAll = 0xFFFF
    }

    public enum EPersonaState
    {
        k_EPersonaStateOffline = 0,
        k_EPersonaStateOnline = 1,
        k_EPersonaStateBusy = 2,
        k_EPersonaStateAway = 3,
        k_EPersonaStateSnooze = 4,
        k_EPersonaStateLookingToTrade = 5,
        k_EPersonaStateLookingToPlay = 6,
        k_EPersonaStateInvisible = 7,
        k_EPersonaStateMax
    }

    public enum ELeaderboardSortMethod
    {
        k_ELeaderboardSortMethodNone = 0,
        k_ELeaderboardSortMethodAscending = 1,
        k_ELeaderboardSortMethodDescending = 2
    }

    public enum ELeaderboardDisplayType
    {
        k_ELeaderboardDisplayTypeNone = 0,
        k_ELeaderboardDisplayTypeNumeric = 1,
        k_ELeaderboardDisplayTypeTimeSeconds = 2,
        k_ELeaderboardDisplayTypeTimeMilliSeconds = 3
    }

    public enum ELeaderboardUploadScoreMethod
    {
        k_ELeaderboardUploadScoreMethodNone = 0,
        k_ELeaderboardUploadScoreMethodKeepBest = 1,
        k_ELeaderboardUploadScoreMethodForceUpdate = 2
    }

    public struct GameOverlayActivated_t
    {
        public byte m_bActive;
    }

    /// <summary>
    /// Like the other callback structs here, this one has no k_iCallback constant or layout
    /// attributes as in Steamworks.NET; CallbackQueue.Run matches a posted struct to its handlers
    /// by type alone.
    /// </summary>
    public struct UserStatsReceived_t
    {
        public ulong m_nGameID;
        public EResult m_eResult;
        public CSteamID m_steamIDUser;
    }

    public struct UserStatsStored_t
    {
        public ulong m_nGameID;
        public EResult m_eResult;
    }

    public struct UserAchievementStored_t
    {
        public ulong m_nGameID;
        public bool m_bGroupAchievement;
        public string m_rgchAchievementName;
        public uint m_nCurProgress;
        public uint m_nMaxProgress;
    }

    public struct NumberOfCurrentPlayers_t
    {
        public byte m_bSuccess;
        public int m_cPlayers;
    }

    /// <summary>
    /// This struct is empty, whereas Steamworks.NET's struct carries the app id, the order id and
    /// whether the purchase was authorized, so a handler gets none of that from this stub.
    /// </summary>
    public struct MicroTxnAuthorizationResponse_t
    {
    }

    public struct LeaderboardFindResult_t
    {
        public SteamLeaderboard_t m_hSteamLeaderboard;
        public byte m_bLeaderboardFound;
    }

    public struct LeaderboardScoreUploaded_t
    {
        public byte m_bSuccess;
        public SteamLeaderboard_t m_hSteamLeaderboard;
        public int m_nScore;
        public byte m_bScoreChanged;
        public int m_nGlobalRankNew;
        public int m_nGlobalRankPrevious;
    }
}
