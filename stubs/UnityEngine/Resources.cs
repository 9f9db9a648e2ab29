// Stand-in for the Unity engine (UnityEngine.Resources): the build has no engine-packed assets, so nothing is found.
using System;

namespace UnityEngine
{
    public static class Resources
    {
        public static Object Load( string path ) { return null; }
        public static Object[] LoadAll( string path, Type systemTypeInstance ) { return new Object[0]; }
    }
}
