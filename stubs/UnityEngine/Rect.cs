// Stand-in for the Unity engine (UnityEngine.Rect): a rectangle of x, y, width and height with the engine's edges and tests.
using System;

namespace UnityEngine
{
    public struct Rect
    {
        public float x;
        public float y;
        public float width;
        public float height;

        public Rect( float x, float y, float width, float height )
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }

        public float xMax { get { return this.x + this.width; } }
        public float yMax { get { return this.y + this.height; } }
        public Vector2 center { get { return new Vector2( this.x + this.width / 2f, this.y + this.height / 2f ); } }

        /// <summary>The minimum edges are inside and the maximum edges are not.</summary>
        public bool Contains( Vector2 point )
        {
            return point.x >= this.x && point.x < this.xMax && point.y >= this.y && point.y < this.yMax;
        }

        public static bool operator ==( Rect lhs, Rect rhs )
        {
            return lhs.x == rhs.x && lhs.y == rhs.y && lhs.width == rhs.width && lhs.height == rhs.height;
        }

        public static bool operator !=( Rect lhs, Rect rhs ) { return !( lhs == rhs ); }

        public override bool Equals( object other ) { return other is Rect && this == (Rect)other; }

        public override int GetHashCode() { return HashCode.Combine( this.x, this.y, this.width, this.height ); }

        public override string ToString()
        {
            return string.Format( "(x:{0:F2}, y:{1:F2}, width:{2:F2}, height:{3:F2})", this.x, this.y, this.width, this.height );
        }
    }
}
