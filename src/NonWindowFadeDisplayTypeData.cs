using UnityEngine;

/// <summary>
/// Fade state of displays drawn outside any window (debug text, the escape menu's player stats).
/// A display fades in over a quarter second once it is drawn on consecutive frames, and starts from
/// invisible again after a frame in which it was not drawn.
/// </summary>
public class NonWindowFadeDisplayTypeData
{
    private const float FADE_IN_PER_SECOND = 4f;

    private float Alpha = 0f;
    private int LastDrawCycle = -1;
    private static int DrawCycle = 0;

    public static NonWindowFadeDisplayTypeData[] Lookup = new NonWindowFadeDisplayTypeData[(int)NonWindowFadeDisplayType.Length];

    private static bool HasInitialized = false;
    public static void Initialize()
    {
        if ( HasInitialized )
            return;
        HasInitialized = true;
        for ( NonWindowFadeDisplayType Type = (NonWindowFadeDisplayType)0; Type < NonWindowFadeDisplayType.Length; Type++ )
            Lookup[(int)Type] = new NonWindowFadeDisplayTypeData();
    }

    /// <summary>
    /// Marks the display as drawn this cycle and returns Color with its alpha scaled by the fade.
    /// </summary>
    public static Color Fade( NonWindowFadeDisplayType Type, Color Color )
    {
        NonWindowFadeDisplayTypeData Data = Lookup[(int)Type];
        Data.LastDrawCycle = DrawCycle;
        Color.a *= Data.Alpha;
        return Color;
    }

    public static void IncrementDrawCycle()
    {
        DrawCycle++;
    }

    /// <summary>
    /// Runs once per frame before drawing: the displays drawn in the last draw cycle fade further
    /// in, the others are reset.
    /// </summary>
    public static void UpdateAllNonSim()
    {
        for ( int i = 0; i < Lookup.Length; i++ )
        {
            NonWindowFadeDisplayTypeData Data = Lookup[i];
            if ( Data.LastDrawCycle == DrawCycle )
                Data.Alpha = Mathf.Min( 1f, Data.Alpha + Game.Instance.GameDeltaTime * FADE_IN_PER_SECOND );
            else
                Data.Alpha = 0f;
        }
    }
}
