// Stand-in for the Unity engine (UnityEngine.Random): the engine's shared random source.
namespace UnityEngine
{
    public static class Random
    {
        private static readonly System.Random source = new System.Random();

        /// <summary>Between 0 and 1, both included.</summary>
        public static float value { get { return (float)source.Next( 0, 16777217 ) / 16777216f; } }

        /// <summary>Between min and max, both included.</summary>
        public static float Range( float min, float max ) { return min + ( max - min ) * value; }

        /// <summary>From min up to max, max excluded (min when max is not above it).</summary>
        public static int Range( int min, int max ) { return max <= min ? min : source.Next( min, max ); }
    }
}
