// Stand-in for the Unity engine (UnityEngine.Vector2): a 2D vector.
using System;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x;
        public float y;

        public Vector2( float x, float y )
        {
            this.x = x;
            this.y = y;
        }

        public static Vector2 zero { get { return new Vector2( 0f, 0f ); } }

        public override bool Equals( object other )
        {
            return other is Vector2 && this.x.Equals( ( (Vector2)other ).x ) && this.y.Equals( ( (Vector2)other ).y );
        }

        /// <summary>
        /// Unlike Unity's fixed XOR of component hashes, HashCode.Combine gives values that change
        /// between runs.
        /// </summary>
        public override int GetHashCode() { return HashCode.Combine( this.x, this.y ); }

        public override string ToString() { return string.Format( "({0:F1}, {1:F1})", this.x, this.y ); }
    }
}
