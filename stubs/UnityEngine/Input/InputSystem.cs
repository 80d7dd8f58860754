// Stand-in for Unity's Input System package (UnityEngine.InputSystem: Keyboard, Mouse and their
// controls): devices that exist from the start and read the same state as UnityEngine.Input.
using System;
using System.Linq;
using UnityEngine.InputSystem.Controls;

namespace UnityEngine.InputSystem.Controls
{
    /// <summary>A button made of the keys (or mouse buttons) that match a predicate.</summary>
    public class ButtonControl
    {
        private readonly Func<KeyCode, bool> match;

        internal ButtonControl(Func<KeyCode, bool> match)
        {
            this.match = match;
        }

        public bool isPressed => Input.held.Any(match);
        public bool wasPressedThisFrame => Input.down.Any(match);
        public bool wasReleasedThisFrame => Input.up.Any(match);

        public float ReadValue()
        {
            return isPressed ? 1f : 0f;
        }
    }

    public class KeyControl : ButtonControl
    {
        internal KeyControl(KeyCode key) : base(k => k == key)
        {
            keyCode = key;
        }

        /// <summary>
        /// A legacy KeyCode here; the Input System's KeyControl.keyCode is a Key value instead.
        /// </summary>
        public KeyCode keyCode { get; }
    }

    public class AnyKeyControl : ButtonControl
    {
        internal AnyKeyControl() : base(k => k < KeyCode.Mouse0)
        {
        }
    }

    public class Vector2Control
    {
        private readonly Func<Vector2> read;

        internal Vector2Control(Func<Vector2> read)
        {
            this.read = read;
        }

        public Vector2 ReadValue()
        {
            return read();
        }
    }
}

namespace UnityEngine.InputSystem
{
    public class Keyboard
    {
        /// <summary>
        /// Never null in this stub; in Unity, Keyboard.current is null while no keyboard is
        /// present.
        /// </summary>
        public static Keyboard current { get; } = new Keyboard();

        public AnyKeyControl anyKey { get; } = new AnyKeyControl();
        public KeyControl escapeKey { get; } = new KeyControl(KeyCode.Escape);
        public KeyControl rKey { get; } = new KeyControl(KeyCode.R);
    }

    public class Mouse
    {
        public static Mouse current { get; } = new Mouse();

        public ButtonControl leftButton { get; } = new ButtonControl(k => k == KeyCode.Mouse0);
        public ButtonControl rightButton { get; } = new ButtonControl(k => k == KeyCode.Mouse1);
        public ButtonControl middleButton { get; } = new ButtonControl(k => k == KeyCode.Mouse2);
        /// <summary>Any mouse button.</summary>
        public ButtonControl press { get; } = new ButtonControl(k => k >= KeyCode.Mouse0 && k <= KeyCode.Mouse2);
        public Vector2Control position { get; } = new Vector2Control(() => Input.pointer);
        /// <summary>
        /// x is always 0 here, unlike Unity, which also reports horizontal scrolling.
        /// </summary>
        public Vector2Control scroll { get; } = new Vector2Control(() => new Vector2(0f, Input.scroll));
    }
}
