/*
 * Parses text written as a sequence of items that must be read in the order they were written.
 * Numbers and bools each end with ';', and a string is its length, a ':', then exactly that many
 * characters. One position advances through the text across all reads. Temporary buffers come from
 * a static pool used like a stack: each acquire takes the next slot, and each Dispose or release
 * frees the most recent one, so using blocks can nest.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

/// <summary>
/// Reads the text of a ZenmevelSerializationBuffer, item by item in the order it was written.
/// </summary>
public class ZenmevelDeserializationBuffer : IDisposable
{
    /// <summary>
    /// The pool only grows; released buffers stay in it and are reused by later acquires.
    /// </summary>
    private static readonly List<ZenmevelDeserializationBuffer> temporaryBuffers = new List<ZenmevelDeserializationBuffer>();
    private static int temporaryBuffersInUse = 0;

    private string text = "";
    private int position = 0;

    public static ZenmevelDeserializationBuffer Create( string Text )
    {
        ZenmevelDeserializationBuffer Result = new ZenmevelDeserializationBuffer();
        Result.ClearAndSwitchTo( Text );
        return Result;
    }

    /// <summary>
    /// Nests like ZenmevelSerializationBuffer.AcquireTemporaryBuffer.
    /// </summary>
    public static ZenmevelDeserializationBuffer AcquireTemporaryBuffer()
    {
        // A new buffer is made only when every pooled one is taken.
        if ( temporaryBuffersInUse == temporaryBuffers.Count )
            temporaryBuffers.Add( new ZenmevelDeserializationBuffer() );
        ZenmevelDeserializationBuffer Result = temporaryBuffers[temporaryBuffersInUse++];
        Result.ClearAndSwitchTo( "" );
        return Result;
    }

    public static void ReleaseTemporaryBuffer()
    {
        // This lowers a count and does not say which buffer is freed, so releases must come in the
        // reverse order of acquires. Disposing a buffer from Create lowers the count too.
        temporaryBuffersInUse--;
    }

    public void Dispose()
    {
        ReleaseTemporaryBuffer();
    }

    public void ClearAndSwitchTo( string Text )
    {
        this.text = Text;
        this.position = 0;
    }

    private string ReadUntil( char End )
    {
        // If End is absent, IndexOf gives -1, and Substring then throws
        // ArgumentOutOfRangeException.
        int end = this.text.IndexOf( End, this.position );
        string Result = this.text.Substring( this.position, end - this.position );
        this.position = end + 1;
        return Result;
    }

    public int ReadInt32() { return int.Parse( this.ReadUntil( ';' ), CultureInfo.InvariantCulture ); }
    public float ReadFloat() { return float.Parse( this.ReadUntil( ';' ), CultureInfo.InvariantCulture ); }
    /// <summary>
    /// Any text other than "1", including "true", reads as false.
    /// </summary>
    public bool ReadBool() { return this.ReadUntil( ';' ) == "1"; }

    public string ReadString()
    {
        // Example "5:hello3;": the length 5 is read up to the ':', then "hello" is read with no
        // terminator, and the next read starts at "3;". Because the length is counted, a string
        // may contain ';' or ':'.
        int length = int.Parse( this.ReadUntil( ':' ), CultureInfo.InvariantCulture );
        string Result = this.text.Substring( this.position, length );
        this.position += length;
        return Result;
    }
}
