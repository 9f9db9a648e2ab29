// Stand-in for the Unity engine (UnityEngine.QualitySettings): a plain holder, since nothing is drawn.
namespace UnityEngine
{
    public static class QualitySettings
    {
        /// <summary>0 draws without waiting for the screen, 1 waits for each vertical blank.</summary>
        public static int vSyncCount = 1;
    }
}
