// Stand-in for the Unity engine (UnityEngine.Texture, Texture2D and TextureWrapMode): holds a size and settings;
// no pixels are kept, since nothing is drawn. LoadImage reads the size from PNG bytes.
namespace UnityEngine
{
    public enum TextureWrapMode
    {
        Repeat = 0,
        Clamp = 1
    }

    public class Texture : Object
    {
        public int width;
        public int height;
        public TextureWrapMode wrapMode;
    }

    public class Texture2D : Texture
    {
        public Texture2D( int width, int height )
        {
            this.width = width;
            this.height = height;
        }

        /// <summary>Takes the width and height of a PNG file's bytes; false (size unchanged) for anything else.</summary>
        public bool LoadImage( byte[] data )
        {
            if ( data == null || data.Length < 24 || data[0] != 137 || data[1] != 'P' || data[2] != 'N' || data[3] != 'G' )
                return false;
            this.width = data[16] << 24 | data[17] << 16 | data[18] << 8 | data[19];
            this.height = data[20] << 24 | data[21] << 16 | data[22] << 8 | data[23];
            return true;
        }

        public void Compress( bool highQuality ) { }
    }
}
