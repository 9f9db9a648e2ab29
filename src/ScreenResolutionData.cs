/*
 * Initialize copies into List every mode from Screen.resolutions whose width and height both lie
 * within Game's MIN and MAX bounds, with the bounds themselves allowed, and keeps the display's
 * order. It runs once; later calls return at once, so List never changes after that.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The fullscreen modes the display offers that fit the game's size limits, read once at start.
/// </summary>
public class ScreenResolutionData
{
    public int Width;
    public int Height;
    public int RefreshRate;

    public static readonly List<ScreenResolutionData> List = new List<ScreenResolutionData>();

    private static bool HasInitialized = false;
    public static void Initialize()
    {
        if ( HasInitialized )
            return;
        HasInitialized = true;
        Resolution[] Modes = Screen.resolutions;
        for ( int i = 0; i < Modes.Length; i++ )
        {
            if ( Modes[i].width < Game.MIN_WIDTH || Modes[i].height < Game.MIN_HEIGHT
              || Modes[i].width > Game.MAX_WIDTH || Modes[i].height > Game.MAX_HEIGHT )
                continue;
            ScreenResolutionData Data = new ScreenResolutionData();
            Data.Width = Modes[i].width;
            Data.Height = Modes[i].height;
            Data.RefreshRate = Modes[i].refreshRate;
            List.Add( Data );
        }
    }
}
