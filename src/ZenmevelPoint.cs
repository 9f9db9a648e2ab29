using UnityEngine;

/// <summary>
/// A mutable struct: callers change copies (a point taken from ZeroZeroPoint or from another
/// object) without touching the original. Points compare by value.
/// </summary>
public struct ZenmevelPoint
{
    public int X;
    public int Y;

    public static readonly ZenmevelPoint ZeroZeroPoint = new ZenmevelPoint();

    public static ZenmevelPoint Create( int X, int Y )
    {
        ZenmevelPoint Result;
        Result.X = X;
        Result.Y = Y;
        return Result;
    }

    public Vector2 ToVector2()
    {
        return new Vector2( this.X, this.Y );
    }

    public static bool operator ==( ZenmevelPoint A, ZenmevelPoint B ) { return A.X == B.X && A.Y == B.Y; }
    public static bool operator !=( ZenmevelPoint A, ZenmevelPoint B ) { return !( A == B ); }
    public override bool Equals( object Other ) { return Other is ZenmevelPoint && this == (ZenmevelPoint)Other; }
    public override int GetHashCode() { return this.X * 31 + this.Y; }
    public override string ToString() { return this.X + "," + this.Y; }
}
