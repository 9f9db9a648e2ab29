using System;

/// <summary>
/// Log lines go to the per-user DebugLog.txt, and Displayed ones also to standard error.
/// Assertion failures and messages for the developer go to standard error and MysteryErrors.txt.
/// </summary>
public static class ZenmevelDebugging
{
    private const int LOG_FILE_MAX_BYTES = 2097152;

    public static void ZenmevelDebugLogSingleLine( string Text, Verbosity Verbosity )
    {
        if ( Verbosity == Verbosity.Displayed )
            Console.Error.WriteLine( Text );
        Configuration.WriteToInfoFile( "DebugLog.txt", Configuration.ToTimeWithSecondsString( DateTime.Now ) + " " + Text + Environment.NewLine, true, LOG_FILE_MAX_BYTES );
    }

    /// <summary>
    /// For text of several lines: a blank line follows it, setting it apart from the next entry.
    /// </summary>
    public static void ZenmevelDebugLog( string Text, Verbosity Verbosity )
    {
        ZenmevelDebugLogSingleLine( Text + Environment.NewLine, Verbosity );
    }

    public static void ZenmevelDebugLog( string Text )
    {
        ZenmevelDebugLog( Text, Verbosity.Displayed );
    }

    public static void ZenmevelDebugLog( Exception Error )
    {
        ZenmevelDebugLog( Error.ToString(), Verbosity.Displayed );
    }

    public static void ProcessAssertionFailure( string Text )
    {
        WriteError( "Assertion failure", Text + Environment.NewLine + Environment.StackTrace );
    }

    public static void TellTheDeveloper( string Text )
    {
        WriteError( "Tell the developer", Text );
    }

    private static void WriteError( string Caption, string Text )
    {
        Console.Error.WriteLine( Caption + ": " + Text );
        Configuration.WriteToErrorFile( "MysteryErrors.txt", Caption, Text );
    }
}
