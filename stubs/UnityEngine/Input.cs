// Stand-in for Unity: Input, read from keys and axes that the host sets, with per-frame key-down edges.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();        // as the host set them
        static readonly List<KeyCode> pressed = new List<KeyCode>();            // went down since the last frame
        static readonly HashSet<KeyCode> frameHeld = new HashSet<KeyCode>();    // GetKey for this frame
        static readonly HashSet<KeyCode> frameDown = new HashSet<KeyCode>();    // GetKeyDown for this frame
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static string[] joystickNames = new string[0];

        // Host-facing: hold or release a key (mouse buttons are KeyCode.Mouse0..Mouse6). A key pressed
        // and released before the next frame still counts as going down on that frame.
        public static void SetKey(KeyCode key, bool isHeld)
        {
            if (isHeld && held.Add(key)) pressed.Add(key);
            if (!isHeld) held.Remove(key);
        }

        // Host-facing: an axis value; for "Horizontal" and "Vertical" it adds to the keys' value.
        public static void SetAxis(string name, float value) { axes[name] = value; }

        // Host-facing: the connected pads' names (none by default).
        public static void SetJoystickNames(string[] names) { joystickNames = names ?? new string[0]; }

        // Engine.Reset: back to no keys, no axes, no pads, no pending events.
        internal static void Reset()
        {
            held.Clear();
            pressed.Clear();
            axes.Clear();
            frameHeld.Clear();
            frameDown.Clear();
            joystickNames = new string[0];
            Event.Drain();
            Event.current = null;
        }

        // Called by the engine at the start of each frame: this frame's edges, and an Event per key-down.
        internal static void NextFrame()
        {
            frameDown.Clear();
            frameHeld.Clear();
            foreach (KeyCode key in pressed)
            {
                frameDown.Add(key);
                if (key >= KeyCode.Mouse0 && key <= KeyCode.Mouse6)
                    Event.Enqueue(Event.Mouse(key - KeyCode.Mouse0));
                else
                    Event.Enqueue(Event.Key(key));
            }
            pressed.Clear();
            frameHeld.UnionWith(held);
            frameHeld.UnionWith(frameDown);
        }

        public static bool GetKey(KeyCode key) { return Has(frameHeld, key); }

        public static bool GetKeyDown(KeyCode key) { return Has(frameDown, key); }

        // As in Unity, a pad's button N is both JoystickButtonN (any pad) and JoystickMButtonN (pad
        // M); a held JoystickButtonN counts as pad 1's.
        static bool Has(HashSet<KeyCode> set, KeyCode key)
        {
            if (set.Contains(key)) return true;
            int n = key - KeyCode.JoystickButton0;
            if (n >= 0 && n < 20)
            {
                for (int m = 0; m < 8; m++)
                    if (set.Contains(KeyCode.Joystick1Button0 + 20 * m + n)) return true;
                return false;
            }
            n = key - KeyCode.Joystick1Button0;
            return n >= 0 && n < 20 && set.Contains(KeyCode.JoystickButton0 + n);
        }

        public static bool GetMouseButton(int button) { return GetKey(KeyCode.Mouse0 + button); }

        public static bool anyKeyDown { get { return frameDown.Count > 0; } }

        // No smoothing: GetAxis gives the same value as GetAxisRaw, clamped to -1..1 for the key axes.
        public static float GetAxis(string axisName) { return GetAxisRaw(axisName); }

        public static float GetAxisRaw(string axisName)
        {
            float value;
            axes.TryGetValue(axisName, out value);
            if (axisName == "Horizontal")
                value = Mathf.Clamp(value + KeyAxis(KeyCode.D, KeyCode.RightArrow, KeyCode.A, KeyCode.LeftArrow), -1f, 1f);
            else if (axisName == "Vertical")
                value = Mathf.Clamp(value + KeyAxis(KeyCode.W, KeyCode.UpArrow, KeyCode.S, KeyCode.DownArrow), -1f, 1f);
            return value;
        }

        static float KeyAxis(KeyCode pos, KeyCode altPos, KeyCode neg, KeyCode altNeg)
        {
            float v = 0f;
            if (GetKey(pos) || GetKey(altPos)) v += 1f;
            if (GetKey(neg) || GetKey(altNeg)) v -= 1f;
            return v;
        }

        public static string[] GetJoystickNames() { return (string[])joystickNames.Clone(); }
    }
}
