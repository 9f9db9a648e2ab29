using System;
using System.IO;
using System.IO.Compression;
using System.Text;

/// <summary>
/// Gzip of the UTF-8 text, carried as base64 so the result is text again.
/// </summary>
public static class Compressor
{
    /// <summary>
    /// With AllowPlainText the text stays as it is when gzip would not make it shorter;
    /// DecompressStringGZip with AllowPlainText passes such text through.
    /// </summary>
    public static string CompressStringGZip( string Text, bool AllowPlainText )
    {
        MemoryStream output = new MemoryStream();
        using ( GZipStream gzip = new GZipStream( output, CompressionMode.Compress ) )
        {
            byte[] bytes = Encoding.UTF8.GetBytes( Text );
            gzip.Write( bytes, 0, bytes.Length );
        }
        string Result = Convert.ToBase64String( output.ToArray() );
        return AllowPlainText && Result.Length >= Text.Length ? Text : Result;
    }

    /// <summary>
    /// With AllowPlainText, text that is not base64 gzip comes back unchanged; without it, such
    /// text throws.
    /// </summary>
    public static string DecompressStringGZip( string Text, bool AllowPlainText )
    {
        byte[] bytes = new byte[Text.Length];
        int length;
        bool isGZip = Convert.TryFromBase64String( Text, bytes, out length ) && length > 2 && bytes[0] == 0x1f && bytes[1] == 0x8b;
        if ( !isGZip && AllowPlainText )
            return Text;
        if ( !isGZip )
            throw new FormatException( "Not gzip text" );
        MemoryStream output = new MemoryStream();
        using ( GZipStream gzip = new GZipStream( new MemoryStream( bytes, 0, length ), CompressionMode.Decompress ) )
            gzip.CopyTo( output );
        return Encoding.UTF8.GetString( output.ToArray() );
    }
}
