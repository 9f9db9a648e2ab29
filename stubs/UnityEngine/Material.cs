// Stand-in for the Unity engine (UnityEngine.Material and Shader): plain holders, since nothing is drawn.
namespace UnityEngine
{
    public class Shader : Object
    {
        /// <summary>Every name is found: the holder only keeps the name.</summary>
        public static Shader Find( string name ) { return new Shader { name = name }; }
    }

    public class Material : Object
    {
        public Shader shader;
        public Texture mainTexture;
        public Color color = Color.white;

        public Material( Shader shader ) { this.shader = shader; }
    }
}
