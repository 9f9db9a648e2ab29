// Stand-in for Lidgren.Network (a networking library): a message's bytes, written and read in the same order.
using System;
using System.Net;
using System.Text;

namespace Lidgren.Network
{
    public class NetBuffer
    {
        private byte[] data = new byte[32];
        public int LengthBytes;
        /// <summary>The next byte to read.</summary>
        public int Position;

        public void Write( byte source )
        {
            this.Reserve( 1 );
            this.data[this.LengthBytes++] = source;
        }

        /// <summary>UTF-8, after its byte count in 7-bit groups.</summary>
        public void Write( string source )
        {
            // A null string throws in Encoding.UTF8.GetBytes here, unlike Lidgren, which writes
            // null as an empty string.
            byte[] bytes = Encoding.UTF8.GetBytes( source );
            uint count = (uint)bytes.Length;
            for ( ; count >= 0x80; count >>= 7 )
                this.Write( (byte)( count | 0x80 ) );
            this.Write( (byte)count );
            this.Write( bytes );
        }

        public void Write( IPEndPoint endPoint )
        {
            byte[] address = endPoint.Address.GetAddressBytes();
            this.Write( (byte)address.Length );
            this.Write( address );
            this.Write( (byte)( endPoint.Port >> 8 ) );
            this.Write( (byte)endPoint.Port );
        }

        public byte ReadByte()
        {
            // Position here counts bytes and a read moves it by one, unlike Lidgren, where
            // Position counts bits and reading a byte moves it by 8.
            if ( this.Position >= this.LengthBytes )
                throw new InvalidOperationException( "Read past the end of the message" );
            return this.data[this.Position++];
        }

        public string ReadString()
        {
            int count = 0;
            for ( int shift = 0; ; shift += 7 )
            {
                byte part = this.ReadByte();
                count |= ( part & 0x7F ) << shift;
                if ( part < 0x80 )
                    break;
            }
            return Encoding.UTF8.GetString( this.ReadBytes( count ) );
        }

        public IPEndPoint ReadIPEndPoint()
        {
            IPAddress address = new IPAddress( this.ReadBytes( this.ReadByte() ) );
            return new IPEndPoint( address, this.ReadByte() << 8 | this.ReadByte() );
        }

        internal byte[] ToArray()
        {
            byte[] bytes = new byte[this.LengthBytes];
            Array.Copy( this.data, bytes, this.LengthBytes );
            return bytes;
        }

        /// <summary>Makes this buffer hold exactly bytes, read from the start.</summary>
        internal void Set( byte[] bytes )
        {
            this.data = bytes;
            this.LengthBytes = bytes.Length;
            this.Position = 0;
        }

        internal static byte[] FromString( string text )
        {
            NetBuffer buffer = new NetBuffer();
            buffer.Write( text );
            return buffer.ToArray();
        }

        private void Write( byte[] bytes )
        {
            this.Reserve( bytes.Length );
            Array.Copy( bytes, 0, this.data, this.LengthBytes, bytes.Length );
            this.LengthBytes += bytes.Length;
        }

        private byte[] ReadBytes( int count )
        {
            if ( count < 0 || this.Position + count > this.LengthBytes )
                throw new InvalidOperationException( "Read past the end of the message" );
            byte[] bytes = new byte[count];
            Array.Copy( this.data, this.Position, bytes, 0, count );
            this.Position += count;
            return bytes;
        }

        private void Reserve( int count )
        {
            if ( this.LengthBytes + count > this.data.Length )
                Array.Resize( ref this.data, Math.Max( this.data.Length * 2, this.LengthBytes + count ) );
        }
    }
}
