/// <summary>
/// A width and height, as text measuring returns them.
/// </summary>
public struct ZenmevelSize
{
    public int Width;
    public int Height;

    public static readonly ZenmevelSize ZeroZeroInstance = new ZenmevelSize();

    public static ZenmevelSize Create( int Width, int Height )
    {
        ZenmevelSize Result;
        Result.Width = Width;
        Result.Height = Height;
        return Result;
    }
}
