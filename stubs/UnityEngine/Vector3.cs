// Stand-in for the Unity engine (UnityEngine.Vector3): a 3D vector.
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

        public override bool Equals( object other )
        {
            return other is Vector3 && this.x.Equals( ( (Vector3)other ).x ) && this.y.Equals( ( (Vector3)other ).y ) &&
                   this.z.Equals( ( (Vector3)other ).z );
        }

        /// <summary>
        /// Unlike Unity's fixed XOR-and-shift of component hashes, HashCode.Combine gives values
        /// that change between runs.
        /// </summary>
        public override int GetHashCode() { return HashCode.Combine( this.x, this.y, this.z ); }

        public override string ToString() { return string.Format( "({0:F1}, {1:F1}, {2:F1})", this.x, this.y, this.z ); }
    }
}
