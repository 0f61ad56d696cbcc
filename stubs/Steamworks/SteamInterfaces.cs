// Stand-in for Steamworks.NET SteamFriends, SteamUser, SteamUtils and SteamApps (Steamworks): the local user with no friends; written from the callers in src/.
namespace Steamworks
{
    public static class SteamFriends
    {
        public static string GetPersonaName()
        {
            SteamClientState.RequireInit();
            return "Player";
        }

        public static int GetFriendCount(EFriendFlags iFriendFlags)
        {
            SteamClientState.RequireInit();
            return 0;
        }

        /// <summary>No friends: every index is out of range and gives the nil id.</summary>
        public static CSteamID GetFriendByIndex(int iFriend, EFriendFlags iFriendFlags)
        {
            SteamClientState.RequireInit();
            return CSteamID.Nil;
        }

        public static string GetFriendPersonaName(CSteamID steamIDFriend)
        {
            SteamClientState.RequireInit();
            if (steamIDFriend == SteamClientState.LocalUser)
            {
                return GetPersonaName();
            }
            return "[unknown]";
        }

        public static EPersonaState GetFriendPersonaState(CSteamID steamIDFriend)
        {
            SteamClientState.RequireInit();
            if (steamIDFriend == SteamClientState.LocalUser)
            {
                return EPersonaState.k_EPersonaStateOnline;
            }
            return EPersonaState.k_EPersonaStateOffline;
        }
    }

    public static class SteamUser
    {
        public static CSteamID GetSteamID()
        {
            SteamClientState.RequireInit();
            return SteamClientState.LocalUser;
        }
    }

    public static class SteamUtils
    {
        /// <summary>The app id given to RestartAppIfNecessary, or 0.</summary>
        public static AppId_t GetAppID()
        {
            SteamClientState.RequireInit();
            return SteamClientState.AppId;
        }
    }

    public static class SteamApps
    {
        public static string GetCurrentGameLanguage()
        {
            SteamClientState.RequireInit();
            return "english";
        }
    }
}
