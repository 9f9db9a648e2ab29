using System;

public static class Mat
{
    public static int ManhattanDistance( ZenmevelPoint A, ZenmevelPoint B )
    {
        return Math.Abs( A.X - B.X ) + Math.Abs( A.Y - B.Y );
    }

    /// <summary>
    /// The bearing from From to To in degrees, 0 to under 360, clockwise with 0 pointing up (Y
    /// grows downward): a point to the right is at 90.
    /// </summary>
    public static double AngleBetweenPointsDegreesDouble( ZenmevelPoint From, ZenmevelPoint To )
    {
        double degrees = Math.Atan2( To.Y - From.Y, To.X - From.X ) * 180.0 / Math.PI + 90.0;
        return degrees < 0 ? degrees + 360.0 : degrees;
    }
}
