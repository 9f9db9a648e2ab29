// Stand-in for the Unity engine (UnityEngine.Vector2): a 2D vector with the engine's operators and helpers.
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
        public static Vector2 one { get { return new Vector2( 1f, 1f ); } }

        public float sqrMagnitude { get { return this.x * this.x + this.y * this.y; } }
        public float magnitude { get { return (float)Math.Sqrt( this.sqrMagnitude ); } }

        /// <summary>This vector with a length of 1, or zero when it is too short to scale.</summary>
        public Vector2 normalized
        {
            get
            {
                float length = this.magnitude;
                return length > 1E-05f ? this / length : zero;
            }
        }

        public static float Distance( Vector2 a, Vector2 b ) { return ( a - b ).magnitude; }
        public static float Dot( Vector2 a, Vector2 b ) { return a.x * b.x + a.y * b.y; }

        public static Vector2 Lerp( Vector2 a, Vector2 b, float t )
        {
            t = Mathf.Clamp01( t );
            return new Vector2( a.x + ( b.x - a.x ) * t, a.y + ( b.y - a.y ) * t );
        }

        public static Vector2 operator +( Vector2 a, Vector2 b ) { return new Vector2( a.x + b.x, a.y + b.y ); }
        public static Vector2 operator -( Vector2 a, Vector2 b ) { return new Vector2( a.x - b.x, a.y - b.y ); }
        public static Vector2 operator -( Vector2 a ) { return new Vector2( -a.x, -a.y ); }
        public static Vector2 operator *( Vector2 a, float d ) { return new Vector2( a.x * d, a.y * d ); }
        public static Vector2 operator *( float d, Vector2 a ) { return new Vector2( a.x * d, a.y * d ); }
        public static Vector2 operator /( Vector2 a, float d ) { return new Vector2( a.x / d, a.y / d ); }

        /// <summary>Equal when the squared distance is below 1e-10, as in the engine.</summary>
        public static bool operator ==( Vector2 lhs, Vector2 rhs ) { return ( lhs - rhs ).sqrMagnitude < 9.99999944E-11f; }
        public static bool operator !=( Vector2 lhs, Vector2 rhs ) { return !( lhs == rhs ); }

        public static implicit operator Vector3( Vector2 v ) { return new Vector3( v.x, v.y, 0f ); }
        public static implicit operator Vector2( Vector3 v ) { return new Vector2( v.x, v.y ); }

        public override bool Equals( object other )
        {
            return other is Vector2 && this.x.Equals( ( (Vector2)other ).x ) && this.y.Equals( ( (Vector2)other ).y );
        }

        public override int GetHashCode() { return HashCode.Combine( this.x, this.y ); }

        public override string ToString() { return string.Format( "({0:F1}, {1:F1})", this.x, this.y ); }
    }
}
