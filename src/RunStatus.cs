public enum RunStatus
{
    Initial,
    /// <summary>
    /// At the main menu, before or between games.
    /// </summary>
    GameStart,
    Running,
    Paused,
    Invalid
}
