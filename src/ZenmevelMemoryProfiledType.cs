using System;

public static class ZenmevelMemoryProfiledType
{
    /// <summary>
    /// Logs the managed memory in use under the given label; ForceFullCollection collects
    /// garbage first, so the figure shows only what is still reachable.
    /// </summary>
    public static void DoSample( string Label, bool ForceFullCollection )
    {
        long bytes = GC.GetTotalMemory( ForceFullCollection );
        ZenmevelDebugging.ZenmevelDebugLogSingleLine( "Memory sample '" + Label + "': " + ( bytes / 1024 ) + " KB managed", Verbosity.Displayed );
    }
}
