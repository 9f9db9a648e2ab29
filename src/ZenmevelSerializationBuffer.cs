using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

/// <summary>
/// Writes values as text in call order; ZenmevelDeserializationBuffer reads them back in the same
/// order. Numbers and bools end with ';' (bools as 1 or 0); a string is its length, ':' and its
/// characters, so any text survives, and the text of two buffers joined with AddRaw reads as one.
/// </summary>
public class ZenmevelSerializationBuffer : IDisposable
{
    private static readonly List<ZenmevelSerializationBuffer> temporaryBuffers = new List<ZenmevelSerializationBuffer>();
    private static int temporaryBuffersInUse = 0;

    private readonly StringBuilder builder = new StringBuilder();

    /// <summary>
    /// Temporary buffers nest: each acquire takes the next free one, and ReleaseTemporaryBuffer (or
    /// Dispose, for a using block) gives back the one acquired last.
    /// </summary>
    public static ZenmevelSerializationBuffer AcquireTemporaryBuffer()
    {
        if ( temporaryBuffersInUse == temporaryBuffers.Count )
            temporaryBuffers.Add( new ZenmevelSerializationBuffer() );
        ZenmevelSerializationBuffer Result = temporaryBuffers[temporaryBuffersInUse++];
        Result.Clear();
        return Result;
    }

    public static void ReleaseTemporaryBuffer()
    {
        temporaryBuffersInUse--;
    }

    public void Dispose()
    {
        ReleaseTemporaryBuffer();
    }

    public ZenmevelSerializationBuffer AddItem( int Value ) { return this.AddRaw( Value.ToString( CultureInfo.InvariantCulture ) + ";" ); }
    public ZenmevelSerializationBuffer AddItem( float Value ) { return this.AddRaw( Value.ToString( CultureInfo.InvariantCulture ) + ";" ); }
    public ZenmevelSerializationBuffer AddItem( bool Value ) { return this.AddRaw( Value ? "1;" : "0;" ); }
    public ZenmevelSerializationBuffer AddItem( string Value ) { return this.AddRaw( Value.Length + ":" + Value ); }

    /// <summary>
    /// Appends text already in this format, such as another buffer's ToString().
    /// </summary>
    public ZenmevelSerializationBuffer AddRaw( string Text )
    {
        this.builder.Append( Text );
        return this;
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
