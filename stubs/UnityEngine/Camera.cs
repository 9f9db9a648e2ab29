// Stand-in for the Unity engine (UnityEngine.Camera): holds its settings and sees the whole screen; draws nothing.
namespace UnityEngine
{
    public class Camera : Component
    {
        public bool orthographic = true;
        public float orthographicSize = 5f;

        public int pixelWidth { get { return Screen.width; } }
        public int pixelHeight { get { return Screen.height; } }
    }
}
