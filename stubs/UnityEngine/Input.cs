// Stand-in for the Unity engine (UnityEngine.Input): holds what the player's devices deliver. The host writes the
// public state before each frame: held keys and buttons, those pressed and released this frame, axes, typed text,
// wheel.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        /// <summary>In pixels from the bottom-left corner of the screen, as in the engine.</summary>
        public static Vector3 mousePosition;
        public static Vector2 mouseScrollDelta;
        /// <summary>The characters typed this frame ('\b' for backspace, '\n' for return).</summary>
        public static string inputString = "";

        public static readonly HashSet<KeyCode> KeysHeld = new HashSet<KeyCode>();
        public static readonly HashSet<KeyCode> KeysDown = new HashSet<KeyCode>();
        public static readonly HashSet<KeyCode> KeysUp = new HashSet<KeyCode>();
        /// <summary>Indexed by button: 0 left, 1 right, 2 middle.</summary>
        public static readonly bool[] MouseButtonsHeld = new bool[3];
        public static readonly bool[] MouseButtonsDown = new bool[3];
        public static readonly bool[] MouseButtonsUp = new bool[3];
        /// <summary>Each named axis from -1 to 1; an axis not set is at rest (0).</summary>
        public static readonly Dictionary<string, float> Axes = new Dictionary<string, float>();

        public static float GetAxis( string axisName )
        {
            float value;
            return Axes.TryGetValue( axisName, out value ) ? value : 0f;
        }

        public static bool GetKey( KeyCode key ) { return KeysHeld.Contains( key ); }
        public static bool GetKeyDown( KeyCode key ) { return KeysDown.Contains( key ); }
        public static bool GetKeyUp( KeyCode key ) { return KeysUp.Contains( key ); }
        public static bool GetMouseButton( int button ) { return MouseButtonsHeld[button]; }
        public static bool GetMouseButtonDown( int button ) { return MouseButtonsDown[button]; }
        public static bool GetMouseButtonUp( int button ) { return MouseButtonsUp[button]; }

        /// <summary>Lets go of every key, button and axis for the rest of this frame.</summary>
        public static void ResetInputAxes()
        {
            Axes.Clear();
            KeysHeld.Clear();
            KeysDown.Clear();
            KeysUp.Clear();
            for ( int i = 0; i < 3; i++ )
                MouseButtonsHeld[i] = MouseButtonsDown[i] = MouseButtonsUp[i] = false;
        }
    }
}
