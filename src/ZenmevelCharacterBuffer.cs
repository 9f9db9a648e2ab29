using System.Collections.Generic;
using System.Text;

/// <summary>
/// Builds text from chained Add calls.
/// </summary>
public class ZenmevelCharacterBuffer
{
    private static readonly List<ZenmevelCharacterBuffer> temporaryBuffers = new List<ZenmevelCharacterBuffer>();
    private static int temporaryBuffersInUse = 0;

    private readonly StringBuilder builder = new StringBuilder();

    /// <summary>
    /// Temporary buffers nest: each acquire takes the next free one and ReleaseTemporaryBuffer gives
    /// back the one acquired last.
    /// </summary>
    public static ZenmevelCharacterBuffer AcquireTemporaryBuffer()
    {
        if ( temporaryBuffersInUse == temporaryBuffers.Count )
            temporaryBuffers.Add( new ZenmevelCharacterBuffer() );
        ZenmevelCharacterBuffer Result = temporaryBuffers[temporaryBuffersInUse++];
        Result.Clear();
        return Result;
    }

    public static void ReleaseTemporaryBuffer()
    {
        temporaryBuffersInUse--;
    }

    public ZenmevelCharacterBuffer Add( string Text ) { this.builder.Append( Text ); return this; }
    public ZenmevelCharacterBuffer Add( char Character ) { this.builder.Append( Character ); return this; }
    public ZenmevelCharacterBuffer Add( int Value ) { this.builder.Append( Value ); return this; }

    public int GetLength()
    {
        return this.builder.Length;
    }

    public void Clear()
    {
        this.builder.Length = 0;
    }

    public override string ToString()
    {
        return this.builder.ToString();
    }
}
