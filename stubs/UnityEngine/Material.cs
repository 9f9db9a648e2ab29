// Stand-in for the Unity engine (UnityEngine.Material and Shader): plain holders, since nothing is drawn.
namespace UnityEngine
{
    public class Shader : Object
    {
        /// <summary>Every name is found.</summary>
        public static Shader Find( string name ) { return new Shader(); }
    }

    public class Material : Object
    {
        public Texture mainTexture;

        public Material( Shader shader ) { }
    }
}
