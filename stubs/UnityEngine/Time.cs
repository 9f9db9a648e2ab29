// Stand-in for the Unity engine (UnityEngine.Time): the host sets both before each frame.
namespace UnityEngine
{
    public static class Time
    {
        /// <summary>Seconds since the start.</summary>
        public static float time;
        /// <summary>Seconds the last frame took.</summary>
        public static float deltaTime;
    }
}
