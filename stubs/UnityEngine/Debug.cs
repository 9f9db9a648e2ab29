// Stand-in for the Unity engine (UnityEngine.Debug and LogType): the game logs through its own ZenmevelDebugging;
// Game.Viewport.cs names Debug only in a using alias, so nothing is logged here and no log callback is ever called.
namespace UnityEngine
{
    public enum LogType
    {
        Error = 0,
        Assert = 1,
        Warning = 2,
        Log = 3,
        Exception = 4
    }

    public static class Debug
    {
    }
}
