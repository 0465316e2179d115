// Stand-in for the engine's Input and KeyCode. The host sets the state (SetKey, SetButton, SetMouseButton,
// mousePosition, mouseScrollDelta); scrolling holds for one frame.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Input
    {
        private static readonly HashSet<object> held = new HashSet<object>();

        public static Vector3 mousePosition { get; set; }
        public static Vector2 mouseScrollDelta { get; set; }

        public static void SetKey(KeyCode key, bool down) => set(key, down);
        public static void SetButton(string buttonName, bool down) => set(buttonName, down);
        public static void SetMouseButton(int button, bool down) => set(KeyCode.Mouse0 + button, down);

        private static void set(object control, bool down)
        {
            if (down) held.Add(control);
            else held.Remove(control);
        }

        public static bool GetKey(KeyCode key) => held.Contains(key);
        /// <summary>
        /// A button name the host never set just reads false here, whereas Unity throws an
        /// ArgumentException for a name that is not set up in its input settings.
        /// </summary>
        public static bool GetButton(string buttonName) => held.Contains(buttonName);
        public static bool GetMouseButton(int button) => held.Contains(KeyCode.Mouse0 + button);

        internal static void endFrame()
        {
            mouseScrollDelta = Vector2.zero;
        }

        internal static void reset()
        {
            held.Clear();
            endFrame();
            mousePosition = Vector3.zero;
        }
    }

    public enum KeyCode
    {
        None = 0, Return = 13, Escape = 27, Space = 32,
        Minus = 45,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        KeypadEnter = 271,
        UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
        LeftShift = 304,
        Mouse0 = 323, Mouse1, Mouse2, Mouse3, Mouse4, Mouse5, Mouse6,
    }
}
