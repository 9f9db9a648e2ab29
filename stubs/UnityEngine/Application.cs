// Stand-in for the Unity engine (UnityEngine.Application and RuntimePlatform): the host sets dataPath and stops once
// QuitRequested is set; a screenshot is a blank PNG of the screen's size, since nothing is drawn.
using System;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0,
        OSXPlayer = 1,
        WindowsPlayer = 2,
        OSXWebPlayer = 3,
        OSXDashboardPlayer = 4,
        WindowsWebPlayer = 5,
        WiiPlayer = 6,
        WindowsEditor = 7,
        LinuxPlayer = 13
    }

    public static class Application
    {
        public delegate void LogCallback( string condition, string stackTrace, LogType type );

        /// <summary>The folder of the game's data, set by the host.</summary>
        public static string dataPath = "";
        /// <summary>Set by Quit: the host stops its frame loop.</summary>
        public static bool QuitRequested = false;

        public static RuntimePlatform platform
        {
            get
            {
                if ( OperatingSystem.IsWindows() ) return RuntimePlatform.WindowsPlayer;
                if ( OperatingSystem.IsMacOS() ) return RuntimePlatform.OSXPlayer;
                return RuntimePlatform.LinuxPlayer;
            }
        }

        public static void Quit() { QuitRequested = true; }

        /// <summary>Nothing is logged through the engine here (see Debug), so handler is never called.</summary>
        public static void RegisterLogCallback( LogCallback handler ) { }

        /// <summary>Writes a black PNG of Screen.width by Screen.height to filename.</summary>
        public static void CaptureScreenshot( string filename )
        {
            int w = Screen.width, h = Screen.height;
            MemoryStream pixels = new MemoryStream();
            using ( ZLibStream z = new ZLibStream( pixels, CompressionLevel.Fastest, true ) )
            {
                byte[] row = new byte[1 + w * 3]; // filter byte 0, then RGB
                for ( int y = 0; y < h; y++ )
                    z.Write( row, 0, row.Length );
            }
            byte[] header = new byte[13];
            WriteBigEndian( header, 0, w );
            WriteBigEndian( header, 4, h );
            header[8] = 8; // bits per channel
            header[9] = 2; // truecolour RGB
            using ( FileStream file = File.Create( filename ) )
            {
                file.Write( new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8 );
                WriteChunk( file, "IHDR", header );
                WriteChunk( file, "IDAT", pixels.ToArray() );
                WriteChunk( file, "IEND", new byte[0] );
            }
        }

        private static void WriteBigEndian( byte[] into, int at, int value )
        {
            into[at] = (byte)( value >> 24 );
            into[at + 1] = (byte)( value >> 16 );
            into[at + 2] = (byte)( value >> 8 );
            into[at + 3] = (byte)value;
        }

        private static void WriteChunk( Stream output, string type, byte[] data )
        {
            byte[] chunk = new byte[12 + data.Length];
            WriteBigEndian( chunk, 0, data.Length );
            Encoding.ASCII.GetBytes( type, 0, 4, chunk, 4 );
            Array.Copy( data, 0, chunk, 8, data.Length );
            uint crc = 0xFFFFFFFF;
            for ( int i = 4; i < 8 + data.Length; i++ )
            {
                crc ^= chunk[i];
                for ( int k = 0; k < 8; k++ )
                    crc = ( crc & 1 ) != 0 ? ( crc >> 1 ) ^ 0xEDB88320 : crc >> 1;
            }
            WriteBigEndian( chunk, 8 + data.Length, (int)~crc );
            output.Write( chunk, 0, chunk.Length );
        }
    }
}
