using UnityEngine;

/// <summary>
/// Named colours, and the *String colour tags "[#rrggbb]" that sprite text honours: text after
/// a tag is drawn in that colour.
/// </summary>
public static class ColorMath
{
    public static readonly Color White = FromARGB( 255, 255, 255, 255 );
    public static readonly Color AlmostWhite = FromARGB( 255, 230, 230, 230 );
    public static readonly Color LightGray = FromARGB( 255, 192, 192, 192 );
    public static readonly Color LessDarkGray = FromARGB( 255, 102, 102, 102 );
    public static readonly Color DarkGray = FromARGB( 255, 64, 64, 64 );
    public static readonly Color DarkestGray = FromARGB( 255, 32, 32, 32 );
    public static readonly Color Black = FromARGB( 255, 0, 0, 0 );
    public static readonly Color Red = FromARGB( 255, 255, 0, 0 );
    public static readonly Color LightRed = FromARGB( 255, 255, 102, 102 );
    public static readonly Color Blue = FromARGB( 255, 0, 0, 255 );
    public static readonly Color LightBlue = FromARGB( 255, 128, 192, 255 );
    public static readonly Color Gold = FromARGB( 255, 255, 205, 33 );
    public static readonly Color LightYellow = FromARGB( 255, 255, 255, 153 );
    public static readonly Color LightOrange = FromARGB( 255, 255, 178, 102 );
    /// <summary>
    /// Multiplied into what lies under the fog of war, darkening it.
    /// </summary>
    public static readonly Color FogOfWarGray = FromARGB( 255, 128, 128, 128 );

    public const string WhiteString = "[#ffffff]";
    public const string GrayString = "[#999999]";
    public const string LightRedString = "[#ff6666]";
    public const string LightGreenString = "[#26ff26]";

    /// <summary>
    /// Each part is 0 to 255.
    /// </summary>
    public static Color FromARGB( int A, int R, int G, int B )
    {
        return new Color( R / 255f, G / 255f, B / 255f, A / 255f );
    }

    /// <summary>
    /// Alpha is 0 to 1.
    /// </summary>
    public static Color FromAlphaAndColor( Color BaseColor, float Alpha )
    {
        return new Color( BaseColor.r, BaseColor.g, BaseColor.b, Alpha );
    }

    /// <summary>
    /// The unit bar of 64 slices (GameEntity.HEALTH_BAR_SLICE_COUNT): one image per count of filled
    /// slices and of slices marked by a predicted change, e.g. "HealthBars/Unit_32_16".
    /// </summary>
    public static GameImage GetUnitHealthBarTexture( int FilledSlices, int MarkedSlices )
    {
        return Game.Instance.LoadImage( "HealthBars/Unit_" + FilledSlices + "_" + MarkedSlices, 64, CompressionType.None, TextureWrapMode.Clamp );
    }

    /// <summary>
    /// The building bar in steps of a tenth of its health (0 to 10), e.g. "HealthBars/Building_4_0".
    /// </summary>
    public static GameImage GetBuildingHealthBarTexture( int HealthStep, int MarkedSteps )
    {
        return Game.Instance.LoadImage( "HealthBars/Building_" + HealthStep + "_" + MarkedSteps, 64, CompressionType.None, TextureWrapMode.Clamp );
    }
}
