using System;

public static class Mat
{
    public static int ManhattanDistance( ZenmevelPoint A, ZenmevelPoint B )
    {
        return Math.Abs( A.X - B.X ) + Math.Abs( A.Y - B.Y );
    }

    /// <summary>
    /// The angle from From to To in degrees, 0 to under 360: 0 along +X (a point to the right),
    /// growing clockwise with Y downward, so a point below is at 90. Callers add 90 for a facing.
    /// </summary>
    public static double AngleBetweenPointsDegreesDouble( ZenmevelPoint From, ZenmevelPoint To )
    {
        double degrees = Math.Atan2( To.Y - From.Y, To.X - From.X ) * 180.0 / Math.PI;
        return degrees < 0 ? degrees + 360.0 : degrees;
    }
}
