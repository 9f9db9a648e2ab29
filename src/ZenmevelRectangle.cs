/// <summary>
/// A mutable struct (callers shift copies of a stored rectangle). Right and Bottom are exclusive:
/// a rectangle at X 0 with Width 2 covers X 0 and 1.
/// </summary>
public struct ZenmevelRectangle
{
    public int X;
    public int Y;
    public int Width;
    public int Height;

    public static readonly ZenmevelRectangle AllZerosInstance = new ZenmevelRectangle();

    public static ZenmevelRectangle Create( int X, int Y, int Width, int Height )
    {
        ZenmevelRectangle Result;
        Result.X = X;
        Result.Y = Y;
        Result.Width = Width;
        Result.Height = Height;
        return Result;
    }

    public int Left { get { return this.X; } }
    public int Top { get { return this.Y; } }
    public int Right { get { return this.X + this.Width; } }
    public int Bottom { get { return this.Y + this.Height; } }
    public int CenterX { get { return this.X + this.Width / 2; } }
    public int CenterY { get { return this.Y + this.Height / 2; } }

    public ZenmevelPoint CalculateCenterPoint()
    {
        return ZenmevelPoint.Create( this.CenterX, this.CenterY );
    }

    public bool ContainsPoint( ZenmevelPoint Point )
    {
        return Point.X >= this.X && Point.X < this.Right && Point.Y >= this.Y && Point.Y < this.Bottom;
    }

    /// <summary>
    /// Rectangles that only touch along an edge do not intersect.
    /// </summary>
    public bool IntersectsWith( ZenmevelRectangle Other )
    {
        return Other.X < this.Right && this.X < Other.Right && Other.Y < this.Bottom && this.Y < Other.Bottom;
    }

    /// <summary>
    /// Returns a copy moved left by Distance; this rectangle is unchanged.
    /// </summary>
    public ZenmevelRectangle MoveLeft( int Distance )
    {
        ZenmevelRectangle Result = this;
        Result.X -= Distance;
        return Result;
    }

    public ZenmevelRectangle MoveUp( int Distance )
    {
        ZenmevelRectangle Result = this;
        Result.Y -= Distance;
        return Result;
    }
}
