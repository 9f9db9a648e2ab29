// Stand-in for the Unity engine (UnityEngine.Input): holds what the player's devices deliver. The host writes the
// public state before each frame: held keys, those pressed this frame, typed text, wheel. No axis device is here.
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

        /// <summary>Every axis is at rest.</summary>
        public static float GetAxis( string axisName ) { return 0f; }

        public static bool GetKey( KeyCode key ) { return KeysHeld.Contains( key ); }
        public static bool GetKeyDown( KeyCode key ) { return KeysDown.Contains( key ); }

        /// <summary>Lets go of every key for the rest of this frame.</summary>
        public static void ResetInputAxes()
        {
            KeysHeld.Clear();
            KeysDown.Clear();
        }
    }
}
