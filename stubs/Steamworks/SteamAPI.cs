// Stand-in for Steamworks (the Steam client API): no Steam client ever runs here, so Init fails and the rest does
// nothing.
namespace Steamworks
{
    public static class SteamAPI
    {
        /// <summary>False: no Steam client is running.</summary>
        public static bool Init() { return false; }
        public static void RunCallbacks() { }
        public static void Shutdown() { }
    }

    public static class SteamUserStats
    {
        public static bool RequestCurrentStats() { return false; }
        public static bool SetAchievement( string pchName ) { return false; }
        public static bool StoreStats() { return false; }
    }

    public static class SteamFriends
    {
        public static string GetPersonaName() { return ""; }
    }
}
