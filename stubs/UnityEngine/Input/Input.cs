// Stand-in for UnityEngine.Input and KeyCode (Unity engine's legacy input): one input state that the
// host writes through HostInput; presses and releases become one-frame Down/Up edges at the start of
// the next frame (Input.BeginFrame, called by the loop).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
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
        UpArrow = 273,
        DownArrow = 274,
        RightArrow = 275,
        LeftArrow = 276,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        RightShift = 303,
        LeftShift = 304,
        RightControl = 305,
        LeftControl = 306,
        RightAlt = 307,
        LeftAlt = 308,
        Mouse0 = 323,
        Mouse1 = 324,
        Mouse2 = 325
    }

    public static class Input
    {
        internal static Vector3 pointer;
        internal static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        internal static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
        internal static readonly HashSet<KeyCode> up = new HashSet<KeyCode>();
        internal static readonly List<(KeyCode key, bool press)> pending = new List<(KeyCode, bool)>();
        internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        internal static float scroll;
        internal static float pendingScroll;

        public static Vector3 mousePosition => pointer;
        public static bool anyKey => held.Count > 0;

        /// <summary>
        /// "Mouse ScrollWheel" is this frame's scroll; other axes are what the host set, and
        /// "Horizontal"/"Vertical" also follow held arrow and WASD keys.
        /// </summary>
        public static float GetAxis(string axisName)
        {
            if (axisName == "Mouse ScrollWheel")
            {
                return scroll;
            }
            axes.TryGetValue(axisName, out float value);
            if (axisName == "Horizontal")
            {
                value += KeyAxis(KeyCode.RightArrow, KeyCode.D) - KeyAxis(KeyCode.LeftArrow, KeyCode.A);
            }
            else if (axisName == "Vertical")
            {
                value += KeyAxis(KeyCode.UpArrow, KeyCode.W) - KeyAxis(KeyCode.DownArrow, KeyCode.S);
            }
            else
            {
                return value;
            }
            return Math.Clamp(value, -1f, 1f);
        }

        private static float KeyAxis(KeyCode a, KeyCode b)
        {
            return held.Contains(a) || held.Contains(b) ? 1f : 0f;
        }

        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        public static bool GetKeyUp(KeyCode key) => up.Contains(key);
        public static bool GetMouseButton(int button) => GetKey(MouseKey(button));
        public static bool GetMouseButtonDown(int button) => GetKeyDown(MouseKey(button));
        public static bool GetMouseButtonUp(int button) => GetKeyUp(MouseKey(button));

        private static KeyCode MouseKey(int button)
        {
            return (KeyCode)((int)KeyCode.Mouse0 + button);
        }

        /// <summary>Start of a frame: last frame's edges end, the host's pending changes become this frame's.</summary>
        internal static void BeginFrame()
        {
            down.Clear();
            up.Clear();
            foreach (var (key, press) in pending)
            {
                if (press)
                {
                    if (held.Add(key))
                    {
                        down.Add(key);
                    }
                }
                else if (held.Remove(key))
                {
                    up.Add(key);
                }
            }
            pending.Clear();
            scroll = pendingScroll;
            pendingScroll = 0f;
        }
    }

    /// <summary>
    /// Host API: writes the input state read by Input, Keyboard.current and Mouse.current. Presses and
    /// releases take effect at the start of the next frame.
    /// </summary>
    public static class HostInput
    {
        public static void SetMousePosition(float x, float y)
        {
            Input.pointer = new Vector3(x, y, 0f);
        }

        /// <summary>name: "left", "right", "middle" or a KeyCode name (any case); unknown names throw.</summary>
        public static void Press(string name)
        {
            Input.pending.Add((ParseKey(name), true));
        }

        public static void Release(string name)
        {
            Input.pending.Add((ParseKey(name), false));
        }

        public static void SetAxis(string axis, float value)
        {
            Input.axes[axis] = value;
        }

        /// <summary>Adds to the scroll of the next frame (one frame only).</summary>
        public static void Scroll(float value)
        {
            Input.pendingScroll += value;
        }

        public static void Reset()
        {
            Input.pointer = Vector3.zero;
            Input.held.Clear();
            Input.down.Clear();
            Input.up.Clear();
            Input.pending.Clear();
            Input.axes.Clear();
            Input.scroll = 0f;
            Input.pendingScroll = 0f;
        }

        public static bool TryParseKey(string name, out KeyCode key)
        {
            key = KeyCode.None;
            string n = (name ?? "").Trim().ToLowerInvariant();
            switch (n)
            {
                case "left": key = KeyCode.Mouse0; return true;
                case "right": key = KeyCode.Mouse1; return true;
                case "middle": key = KeyCode.Mouse2; return true;
                case "enter": key = KeyCode.Return; return true;
                case "esc": key = KeyCode.Escape; return true;
                case "shift": key = KeyCode.LeftShift; return true;
            }
            if (n.Length == 1 && n[0] >= '0' && n[0] <= '9')
            {
                key = KeyCode.Alpha0 + (n[0] - '0');
                return true;
            }
            return n.Length > 0 && !char.IsDigit(n[0]) && Enum.TryParse(n, true, out key) && key != KeyCode.None;
        }

        public static KeyCode ParseKey(string name)
        {
            if (!TryParseKey(name, out KeyCode key))
            {
                throw new ArgumentException("unknown key or button: " + name);
            }
            return key;
        }
    }
}
