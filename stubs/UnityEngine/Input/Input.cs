// Stand-in for UnityEngine.Input, Touch, TouchPhase and KeyCode: nothing is pressed unless the host or a test
// says so through the stand-in-only Set* methods; a press or release counts as "down"/"up" for one frame.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
        Mouse0 = 323, Mouse1 = 324, Mouse2 = 325
    }

    public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 rawPosition { get; set; }
        public Vector2 deltaPosition { get; set; }
        public float deltaTime { get; set; }
        public int tapCount { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        private class KeyState { public bool held; public int changeFrame = -1; }

        private static readonly Dictionary<KeyCode, KeyState> keys = new Dictionary<KeyCode, KeyState>();
        private static Touch[] currentTouches = new Touch[0];
        private static Vector3 mouse;
        private static int seenFrame;

        /// <summary>The frame count going back means the engine was reset: nothing is pressed any more.</summary>
        private static void Sync()
        {
            if (Time.frameCount < seenFrame)
            {
                keys.Clear();
                currentTouches = new Touch[0];
                mouse = Vector3.zero;
            }
            seenFrame = Time.frameCount;
        }

        // ---- stand-in only: fed by the host or a test ----

        /// <summary>Presses (held = true) or releases a key or mouse button. As Unity reads input at the start
        /// of a frame, the change shows from the next frame on, and GetKeyDown/GetKeyUp see it for that frame only.</summary>
        public static void SetKey(KeyCode key, bool held)
        {
            Sync();
            KeyState state;
            if (!keys.TryGetValue(key, out state)) keys[key] = state = new KeyState();
            if (state.held == held) return;
            state.held = held;
            state.changeFrame = Time.frameCount + 1;
        }

        public static void SetKeyDown(KeyCode key) { SetKey(key, true); }
        public static void SetKeyUp(KeyCode key) { SetKey(key, false); }
        public static void SetMousePosition(Vector3 position) { Sync(); mouse = position; }
        public static void SetTouches(params Touch[] touches) { Sync(); currentTouches = touches ?? new Touch[0]; }

        // ---- Unity API ----

        public static Vector3 mousePosition { get { Sync(); return mouse; } }

        private static KeyState State(KeyCode key)
        {
            Sync();
            KeyState state;
            return keys.TryGetValue(key, out state) ? state : new KeyState();
        }

        public static bool GetKey(KeyCode key)
        {
            KeyState state = State(key);
            return state.changeFrame <= Time.frameCount ? state.held : !state.held;
        }

        public static bool GetKeyDown(KeyCode key)
        {
            KeyState state = State(key);
            return state.held && state.changeFrame == Time.frameCount;
        }

        public static bool GetKeyUp(KeyCode key)
        {
            KeyState state = State(key);
            return !state.held && state.changeFrame == Time.frameCount;
        }

        public static bool GetButtonUp(string buttonName) { return GetKeyUp(ButtonKey(buttonName)); }

        public static bool GetMouseButton(int button) { return GetKey(KeyCode.Mouse0 + button); }

        public static int touchCount { get { Sync(); return currentTouches.Length; } }
        public static Touch[] touches { get { Sync(); return (Touch[])currentTouches.Clone(); } }
        public static Touch GetTouch(int index) { Sync(); return currentTouches[index]; }

        private static KeyCode ButtonKey(string buttonName)
        {
            switch (buttonName)
            {
                case "Cancel": return KeyCode.Escape;
                case "Submit": return KeyCode.Return;
                case "Jump": return KeyCode.Space;
                case "Fire1": return KeyCode.Mouse0;
                default: return KeyCode.None;
            }
        }

        internal static KeyCode KeyFromName(string name)
        {
            switch (name)
            {
                case "return": case "enter": return KeyCode.Return;
                case "escape": return KeyCode.Escape;
                case "space": return KeyCode.Space;
                case "up": return KeyCode.UpArrow;
                case "down": return KeyCode.DownArrow;
                case "left": return KeyCode.LeftArrow;
                case "right": return KeyCode.RightArrow;
                case "tab": return KeyCode.Tab;
                case "backspace": return KeyCode.Backspace;
                default: return KeyCode.None;
            }
        }
    }
}
