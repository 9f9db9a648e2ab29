// Stand-in for the Unity engine (UnityEngine.Random): Game.Startup.cs names it only in a using alias; the game draws its
// random numbers from its own MersenneTwister.
namespace UnityEngine
{
    public static class Random
    {
    }
}
