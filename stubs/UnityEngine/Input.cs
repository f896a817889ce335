// Stand-in for the Unity engine: Input answers from what the host sets for the frame (touches, the mouse,
// keys pressed, axes); the host calls Input.EndFrame() after each frame to clear the one-frame state.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public float deltaTime { get; set; }
        public TouchPhase phase { get; set; }
        public int tapCount { get; set; }
    }

    public enum KeyCode
    {
        None = 0,
        Backspace = 8,
        Tab = 9,
        Return = 13,
        Escape = 27,
        Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow,
        Menu = 319,
        Mouse0 = 323, Mouse1, Mouse2
    }

    public static class Input
    {
        static Touch[] currentTouches = new Touch[0];
        static readonly bool[] mouseHeld = new bool[3], mouseDown = new bool[3], mouseUp = new bool[3];
        static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>(), keysUp = new HashSet<KeyCode>();
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

        public static Vector3 mousePosition { get; set; }

        // ---- set by the host ----------------------------------------------------------------------------------

        /// <summary>The touches of this frame.</summary>
        public static void SetTouches(params Touch[] touches) { currentTouches = touches ?? new Touch[0]; }

        /// <summary>Presses or releases a mouse button (0 left, 1 right, 2 middle); a change shows as Down/Up this frame.</summary>
        public static void SetMouseButton(int button, bool held)
        {
            if (mouseHeld[button] == held) return;
            mouseHeld[button] = held;
            if (held) mouseDown[button] = true;
            else mouseUp[button] = true;
        }

        /// <summary>A key pressed this frame: GetKeyDown and GetKey answer true until EndFrame, GetKeyUp the frame after.</summary>
        public static void PressKey(KeyCode key) { keysDown.Add(key); }

        /// <summary>An axis value for this frame ("Mouse ScrollWheel", ...).</summary>
        public static void SetAxis(string axisName, float value) { axes[axisName] = value; }

        /// <summary>Clears this frame's touches, key presses, button changes and axes.</summary>
        public static void EndFrame()
        {
            currentTouches = new Touch[0];
            keysUp.Clear();
            keysUp.UnionWith(keysDown);
            keysDown.Clear();
            axes.Clear();
            for (int i = 0; i < 3; i++) mouseDown[i] = mouseUp[i] = false;
        }

        // ---- read by the game -----------------------------------------------------------------------------------

        public static Touch[] touches { get { return (Touch[])currentTouches.Clone(); } }

        public static int touchCount { get { return currentTouches.Length; } }

        public static Touch GetTouch(int index) { return currentTouches[index]; }

        public static bool GetMouseButton(int button) { return mouseHeld[button]; }

        public static bool GetMouseButtonDown(int button) { return mouseDown[button]; }

        public static bool GetMouseButtonUp(int button) { return mouseUp[button]; }

        public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }

        public static bool GetKey(KeyCode key) { return keysDown.Contains(key); }

        public static bool GetKeyUp(KeyCode key) { return keysUp.Contains(key); }

        public static float GetAxis(string axisName) { return axes.TryGetValue(axisName, out float v) ? v : 0f; }
    }
}
