// Stand-in for the Unity engine (UnityEngine.Color): an RGBA colour with components 0..1, as in the engine.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Offers just a few of Unity's Color members: the white and black constants, component-wise
    /// multiplication, tolerant equality and a Lerp that clamps t to 0..1, all acting as Unity's
    /// do.
    /// </summary>
    public struct Color
    {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color( float r, float g, float b, float a )
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public Color( float r, float g, float b ) : this( r, g, b, 1f ) { }

        public static Color white { get { return new Color( 1f, 1f, 1f, 1f ); } }
        public static Color black { get { return new Color( 0f, 0f, 0f, 1f ); } }

        public static Color operator *( Color a, Color b ) { return new Color( a.r * b.r, a.g * b.g, a.b * b.b, a.a * b.a ); }

        /// <summary>Equal when the squared distance of the four components is below 1e-10, as in the engine.</summary>
        public static bool operator ==( Color lhs, Color rhs )
        {
            float dr = lhs.r - rhs.r, dg = lhs.g - rhs.g, db = lhs.b - rhs.b, da = lhs.a - rhs.a;
            return dr * dr + dg * dg + db * db + da * da < 9.99999944E-11f;
        }

        public static bool operator !=( Color lhs, Color rhs ) { return !( lhs == rhs ); }

        public static Color Lerp( Color a, Color b, float t )
        {
            t = Mathf.Clamp01( t );
            return new Color( a.r + ( b.r - a.r ) * t, a.g + ( b.g - a.g ) * t, a.b + ( b.b - a.b ) * t, a.a + ( b.a - a.a ) * t );
        }

        public override bool Equals( object other )
        {
            return other is Color && this.r.Equals( ( (Color)other ).r ) && this.g.Equals( ( (Color)other ).g ) &&
                   this.b.Equals( ( (Color)other ).b ) && this.a.Equals( ( (Color)other ).a );
        }

        public override int GetHashCode() { return HashCode.Combine( this.r, this.g, this.b, this.a ); }

        public override string ToString() { return string.Format( "RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", this.r, this.g, this.b, this.a ); }
    }
}
