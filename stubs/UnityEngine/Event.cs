// Stand-in for the Unity engine (UnityEngine.Event and EventType): the GUI event being handled; the host sets
// Event.current before each OnGUI call.
namespace UnityEngine
{
    public enum EventType
    {
        MouseDown = 0,
        MouseUp = 1,
        MouseMove = 2,
        MouseDrag = 3,
        KeyDown = 4,
        KeyUp = 5,
        ScrollWheel = 6,
        Repaint = 7,
        Layout = 8
    }

    public class Event
    {
        public static Event current;

        public EventType type = EventType.Layout;
        /// <summary>0 left, 1 right, 2 middle.</summary>
        public int button;
        public int clickCount;
        /// <summary>In pixels from the top-left corner of the screen, as in the engine's GUI.</summary>
        public Vector2 mousePosition;
        /// <summary>The wheel's movement for ScrollWheel (y is positive when scrolled down), or the drag's.</summary>
        public Vector2 delta;
        public KeyCode keyCode;

        public bool isMouse
        {
            get { return this.type == EventType.MouseDown || this.type == EventType.MouseUp || this.type == EventType.MouseMove || this.type == EventType.MouseDrag; }
        }
    }
}
