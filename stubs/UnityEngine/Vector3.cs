// Stand-in for the Unity engine (UnityEngine.Vector3): a 3D vector with the engine's operators and helpers.
using System;

namespace UnityEngine
{
    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3( float x, float y, float z )
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public Vector3( float x, float y ) : this( x, y, 0f ) { }

        public static Vector3 zero { get { return new Vector3( 0f, 0f, 0f ); } }
        public static Vector3 one { get { return new Vector3( 1f, 1f, 1f ); } }

        public float sqrMagnitude { get { return this.x * this.x + this.y * this.y + this.z * this.z; } }
        public float magnitude { get { return (float)Math.Sqrt( this.sqrMagnitude ); } }

        /// <summary>This vector with a length of 1, or zero when it is too short to scale.</summary>
        public Vector3 normalized
        {
            get
            {
                float length = this.magnitude;
                return length > 1E-05f ? this / length : zero;
            }
        }

        public static float Distance( Vector3 a, Vector3 b ) { return ( a - b ).magnitude; }
        public static float Dot( Vector3 a, Vector3 b ) { return a.x * b.x + a.y * b.y + a.z * b.z; }

        public static Vector3 Cross( Vector3 a, Vector3 b )
        {
            return new Vector3( a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x );
        }

        public static Vector3 Lerp( Vector3 a, Vector3 b, float t )
        {
            t = Mathf.Clamp01( t );
            return new Vector3( a.x + ( b.x - a.x ) * t, a.y + ( b.y - a.y ) * t, a.z + ( b.z - a.z ) * t );
        }

        public static Vector3 operator +( Vector3 a, Vector3 b ) { return new Vector3( a.x + b.x, a.y + b.y, a.z + b.z ); }
        public static Vector3 operator -( Vector3 a, Vector3 b ) { return new Vector3( a.x - b.x, a.y - b.y, a.z - b.z ); }
        public static Vector3 operator -( Vector3 a ) { return new Vector3( -a.x, -a.y, -a.z ); }
        public static Vector3 operator *( Vector3 a, float d ) { return new Vector3( a.x * d, a.y * d, a.z * d ); }
        public static Vector3 operator *( float d, Vector3 a ) { return new Vector3( a.x * d, a.y * d, a.z * d ); }
        public static Vector3 operator /( Vector3 a, float d ) { return new Vector3( a.x / d, a.y / d, a.z / d ); }

        /// <summary>Equal when the squared distance is below 1e-10, as in the engine.</summary>
        public static bool operator ==( Vector3 lhs, Vector3 rhs ) { return ( lhs - rhs ).sqrMagnitude < 9.99999944E-11f; }
        public static bool operator !=( Vector3 lhs, Vector3 rhs ) { return !( lhs == rhs ); }

        public override bool Equals( object other )
        {
            return other is Vector3 && this.x.Equals( ( (Vector3)other ).x ) && this.y.Equals( ( (Vector3)other ).y ) &&
                   this.z.Equals( ( (Vector3)other ).z );
        }

        public override int GetHashCode() { return HashCode.Combine( this.x, this.y, this.z ); }

        public override string ToString() { return string.Format( "({0:F1}, {1:F1}, {2:F1})", this.x, this.y, this.z ); }
    }
}
