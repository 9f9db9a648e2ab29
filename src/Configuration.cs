using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

// Game.cs, Game.DrawWorldMap.cs and WorldMapTile.cs import these namespaces; they hold no types.
namespace ZenmevelTypes
{
}
namespace Zenmevel.Universal
{
}

/// <summary>
/// Paths, versions, per-user files and other settings shared by the whole game.
/// </summary>
public static class Configuration
{
    public const bool USE_ISOMETRIC_PROJECTION = false;

    /// <summary>
    /// The RuntimeData folder, ending in "/"; set at startup.
    /// </summary>
    public static string CurrentDirectory;
    public static string CurrentBaseDirectory;

    /// <summary>
    /// For what need not be the same on every machine (sounds, shuffles); seeded from the clock.
    /// </summary>
    public static readonly MersenneTwister PermanentRandom = new MersenneTwister( Environment.TickCount );

    /// <summary>
    /// Indexed by distance: [1] holds the offsets one step north, east, south and west.
    /// </summary>
    public static readonly List<ZenmevelPoint>[] FourCardinalAdjacencyArrays = {
        new List<ZenmevelPoint> { ZenmevelPoint.ZeroZeroPoint },
        new List<ZenmevelPoint> { ZenmevelPoint.Create( 0, -1 ), ZenmevelPoint.Create( 1, 0 ), ZenmevelPoint.Create( 0, 1 ), ZenmevelPoint.Create( -1, 0 ) } };

    public static readonly string[] VOICE_ROBOT_TURNING_ON_STEALTH = { "RobotTurningOnStealth" };
    public static readonly string[] VOICE_ROBOT_STEALTH_APPEARS = { "RobotStealthAppears" };
    public static readonly string[] VOICE_ROBOT_BLINDING = { "RobotBlinding" };
    public static readonly string[] VOICE_ROBOT_ATTACK_BUFF = { "RobotAttackBuff" };
    public static readonly string[] VOICE_ROBOT_GRANT_HEALTH = { "RobotGrantHealth" };
    public static readonly string[] VOICE_ROBOT_GRANTING_DOUBLE_MOVES = { "RobotGrantingDoubleMoves" };

    public static RuntimePlatform GetApplicationPlatform()
    {
        return Application.platform;
    }

    /// <summary>
    /// The per-user folder (created if missing), under the user's local application data, which on
    /// Linux follows XDG_DATA_HOME or HOME. Ends in "/". It holds the folders the player's own
    /// floors and floor edges go in (Images/Floors/ and Images/Floors/Edges/), which the floor
    /// tables list at start.
    /// </summary>
    public static string GetLocalApplicationDataFolder()
    {
        string folder = Environment.GetFolderPath( Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create ).Replace( "\\", "/" ) + "/Zenmevel/";
        Directory.CreateDirectory( folder + "Images/Floors/Edges/" );
        return folder;
    }

    /// <summary>
    /// Writes Text to the per-user file. With MaxBytes of 0 or more the file stays within it: an
    /// append that would pass it starts the file over, and longer text is cut.
    /// </summary>
    public static void WriteToInfoFile( string Filename, string Text, bool Append, int MaxBytes = -1 )
    {
        string path = GetLocalApplicationDataFolder() + Filename;
        if ( MaxBytes >= 0 )
        {
            if ( Append && File.Exists( path ) && new FileInfo( path ).Length + Text.Length > MaxBytes )
                Append = false;
            if ( Text.Length > MaxBytes )
                Text = Text.Substring( 0, MaxBytes );
        }
        if ( Append )
            File.AppendAllText( path, Text );
        else
            File.WriteAllText( path, Text );
    }

    /// <summary>
    /// Appends a dated entry to the per-user file.
    /// </summary>
    public static void WriteToErrorFile( string Filename, string Caption, string Text )
    {
        File.AppendAllText( GetLocalApplicationDataFolder() + Filename,
            "=== " + DateTime.Now.ToString( "yyyy-MM-dd HH:mm:ss" ) + " " + Caption + Environment.NewLine + Text + Environment.NewLine + Environment.NewLine );
    }

    /// <summary>
    /// Shuffles the list in place.
    /// </summary>
    public static void Randomize<T>( IList<T> List, MersenneTwister Random )
    {
        for ( int i = List.Count - 1; i > 0; i-- )
        {
            int j = Random.Next( 0, i + 1 );
            T swap = List[i];
            List[i] = List[j];
            List[j] = swap;
        }
    }

    public static GameVersion GetCurrentGameVersion()
    {
        return GameVersion.Next - 1;
    }

    /// <summary>
    /// _1103 is shown as 1.103.
    /// </summary>
    public static string GetStringForGameVersion( GameVersion Version )
    {
        string digits = Version.ToString().TrimStart( '_' );
        return digits.Length == 4 ? digits[0] + "." + digits.Substring( 1 ) : digits;
    }

    /// <summary>
    /// The newest, last member of WorldSerializationVersion.
    /// </summary>
    public static WorldSerializationVersion GetCurrentWorldVersion()
    {
        return (WorldSerializationVersion)( Enum.GetValues( typeof( WorldSerializationVersion ) ).Length - 1 );
    }

    /// <summary>
    /// The share of a shot's damage that splash deals at Distance tiles from where it lands: all of
    /// it there, half one tile away, a third two away, and so on.
    /// </summary>
    public static float GetSplashDamageMultiplierForDistance( int Distance )
    {
        return 1f / ( 1 + Distance );
    }

    private static readonly int[] romanValues = { 1000, 900, 500, 400, 100, 90, 50, 40, 10, 9, 5, 4, 1 };
    private static readonly string[] romanNumerals = { "M", "CM", "D", "CD", "C", "XC", "L", "XL", "X", "IX", "V", "IV", "I" };

    public static string GetRomanNumeralStringForInteger( int Value )
    {
        string Result = "";
        for ( int i = 0; i < romanValues.Length; i++ )
            for ( ; Value >= romanValues[i]; Value -= romanValues[i] )
                Result += romanNumerals[i];
        return Result;
    }

    /// <summary>
    /// Seconds as minutes and seconds: 125 is "2:05".
    /// </summary>
    public static string ToMinutesString( int Seconds )
    {
        return ( Seconds / 60 ) + ":" + ( Seconds % 60 ).ToString( "00" );
    }

    public static string ToTimeWithSecondsString( DateTime Time )
    {
        return Time.ToString( "HH:mm:ss" );
    }

    /// <summary>
    /// For file names.
    /// </summary>
    public static string GetFormattedDateTimeStamp( DateTime Time )
    {
        return Time.ToString( "yyyy-MM-dd_HH-mm-ss" );
    }
}
