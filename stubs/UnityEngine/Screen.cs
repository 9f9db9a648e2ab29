// Stand-in for the Unity engine (UnityEngine.Screen and Resolution): the window's size, which the host may set.
namespace UnityEngine
{
    public struct Resolution
    {
        public int width;
        public int height;
        public int refreshRate;
    }

    public static class Screen
    {
        public static int width = 1280;
        public static int height = 800;
        public static bool fullScreen = false;
        private static int refreshRate = 60;

        public static Resolution currentResolution
        {
            get { return new Resolution { width = width, height = height, refreshRate = refreshRate }; }
        }

        /// <summary>
        /// In this stub the array holds only the current resolution, whereas Unity lists every
        /// full-screen resolution the monitor supports.
        /// </summary>
        public static Resolution[] resolutions { get { return new Resolution[] { currentResolution }; } }

        public static void SetResolution( int width, int height, bool fullscreen )
        {
            Screen.width = width;
            Screen.height = height;
            Screen.fullScreen = fullscreen;
        }

        public static void SetResolution( int width, int height, bool fullscreen, int preferredRefreshRate )
        {
            SetResolution( width, height, fullscreen );
            if ( preferredRefreshRate > 0 )
                refreshRate = preferredRefreshRate;
        }
    }
}
