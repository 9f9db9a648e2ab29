using Steamworks;

/// <summary>
/// Wraps the Steam API. Steam is started only for a Steam launch (the "steam" argument, or a
/// "Steamworks" line in vendor.dat, sets Game.IS_STEAM_VERSION); while it does not run,
/// achievements stay local (the game sends them only while IsRunningAchievements) and the other
/// calls here leave Steam alone.
/// </summary>
public static class SteamworksController
{
    private static bool isRunning = false;
    private static bool isRunningAchievements = false;
    private static bool isOverlayActive = false;
    // Held so that Steam keeps the overlay callback registered.
    private static Callback<GameOverlayActivated_t> overlayCallback;

    public static bool IsRunning
    {
        get { return isRunning; }
    }

    /// <summary>True once Steam runs and has been asked for this player's statistics.</summary>
    public static bool IsRunningAchievements
    {
        get { return isRunningAchievements; }
    }

    /// <summary>
    /// CheckInput reads this once per frame, so Steam's callbacks (the overlay's among them) are
    /// run from here.
    /// </summary>
    public static bool IsOverlayActive
    {
        get
        {
            if ( !isRunning )
                return false;
            SteamAPI.RunCallbacks();
            return isOverlayActive;
        }
    }

    public static string PersonaName
    {
        get { return isRunning ? SteamFriends.GetPersonaName() : ""; }
    }

    public static void Initialize()
    {
        if ( isRunning || !Game.IS_STEAM_VERSION )
            return;
        isRunning = SteamAPI.Init();
        if ( !isRunning )
            return;
        overlayCallback = Callback<GameOverlayActivated_t>.Create( Overlay => isOverlayActive = Overlay.m_bActive != 0 );
        isRunningAchievements = SteamUserStats.RequestCurrentStats();
    }

    /// <summary>
    /// "" when the launch may go on: it is not a Steam launch, or Steam runs (started here if
    /// vendor.dat made this a Steam launch after the start). Otherwise the reason it is refused.
    /// </summary>
    public static string RunningCheck()
    {
        Initialize();
        if ( !Game.IS_STEAM_VERSION || isRunning )
            return "";
        return "Steam is not running. Start Steam, then launch the game from it.";
    }

    public static void SetAchievement( string Name )
    {
        SteamUserStats.SetAchievement( Name );
    }

    /// <summary>Sends the achievements set so far to Steam.</summary>
    public static void FinishSetAchievements()
    {
        SteamUserStats.StoreStats();
    }

    public static void Shutdown()
    {
        if ( !isRunning )
            return;
        SteamAPI.Shutdown();
        isRunning = false;
        isRunningAchievements = false;
        isOverlayActive = false;
    }
}
