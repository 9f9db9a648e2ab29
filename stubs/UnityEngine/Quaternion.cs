// Stand-in for the Unity engine (UnityEngine.Quaternion): a rotation, with the engine's Euler order (Z, then X, then Y).
using System;

namespace UnityEngine
{
    public struct Quaternion
    {
        public float x;
        public float y;
        public float z;
        public float w;

        public Quaternion( float x, float y, float z, float w )
        {
            this.x = x;
            this.y = y;
            this.z = z;
            this.w = w;
        }

        public static Quaternion identity { get { return new Quaternion( 0f, 0f, 0f, 1f ); } }

        /// <summary>A rotation of angle degrees about axis.</summary>
        public static Quaternion AngleAxis( float angle, Vector3 axis )
        {
            Vector3 n = axis.normalized;
            float half = angle * Mathf.Deg2Rad * 0.5f;
            float s = (float)Math.Sin( half );
            return new Quaternion( n.x * s, n.y * s, n.z * s, (float)Math.Cos( half ) );
        }

        /// <summary>Rotates z degrees about z, then x degrees about x, then y degrees about y.</summary>
        public static Quaternion Euler( float x, float y, float z )
        {
            return AngleAxis( y, new Vector3( 0f, 1f, 0f ) ) * AngleAxis( x, new Vector3( 1f, 0f, 0f ) ) * AngleAxis( z, new Vector3( 0f, 0f, 1f ) );
        }

        public static Quaternion Euler( Vector3 euler ) { return Euler( euler.x, euler.y, euler.z ); }

        public static Quaternion operator *( Quaternion lhs, Quaternion rhs )
        {
            return new Quaternion(
                lhs.w * rhs.x + lhs.x * rhs.w + lhs.y * rhs.z - lhs.z * rhs.y,
                lhs.w * rhs.y + lhs.y * rhs.w + lhs.z * rhs.x - lhs.x * rhs.z,
                lhs.w * rhs.z + lhs.z * rhs.w + lhs.x * rhs.y - lhs.y * rhs.x,
                lhs.w * rhs.w - lhs.x * rhs.x - lhs.y * rhs.y - lhs.z * rhs.z );
        }

        /// <summary>Rotates point by this rotation.</summary>
        public static Vector3 operator *( Quaternion q, Vector3 point )
        {
            Vector3 u = new Vector3( q.x, q.y, q.z );
            Vector3 t = 2f * Vector3.Cross( u, point );
            return point + q.w * t + Vector3.Cross( u, t );
        }

        public static float Dot( Quaternion a, Quaternion b ) { return a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w; }

        /// <summary>Equal when both describe nearly the same rotation, as in the engine.</summary>
        public static bool operator ==( Quaternion lhs, Quaternion rhs ) { return Dot( lhs, rhs ) > 0.999999f; }
        public static bool operator !=( Quaternion lhs, Quaternion rhs ) { return !( lhs == rhs ); }

        public override bool Equals( object other )
        {
            return other is Quaternion && this.x.Equals( ( (Quaternion)other ).x ) && this.y.Equals( ( (Quaternion)other ).y ) &&
                   this.z.Equals( ( (Quaternion)other ).z ) && this.w.Equals( ( (Quaternion)other ).w );
        }

        public override int GetHashCode() { return HashCode.Combine( this.x, this.y, this.z, this.w ); }

        public override string ToString() { return string.Format( "({0:F1}, {1:F1}, {2:F1}, {3:F1})", this.x, this.y, this.z, this.w ); }
    }
}
