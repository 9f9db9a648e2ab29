// Stand-in for the Unity engine (UnityEngine.GUISkin, GUIStyle and GUIStyleState): plain holders of the looks of GUI
// controls; the project draws its own GUI, so nothing reads them back.
namespace UnityEngine
{
    public class GUIStyleState
    {
        public Texture2D background;
    }

    public class GUIStyle
    {
        public GUIStyleState normal = new GUIStyleState();
        public GUIStyleState active = new GUIStyleState();
        public GUIStyleState focused = new GUIStyleState();
    }

    public class GUISkin : Object
    {
        public GUIStyle textField = new GUIStyle();
        public GUIStyle[] customStyles = new GUIStyle[0];
    }
}
