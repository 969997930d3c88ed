// Stand-in for the Unity engine's Input and KeyCode: keys, mouse and axes are state the host sets for each frame.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None, A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Keypad1, Keypad2, Keypad5, Keypad6, KeypadMinus, KeypadPlus,
        UpArrow, DownArrow, LeftArrow, RightArrow, Space, Tab, Escape, F1, F3, Mouse0, Mouse1,
        JoystickButton0, JoystickButton1, JoystickButton2, JoystickButton3, JoystickButton4, JoystickButton5, JoystickButton6, JoystickButton7, JoystickButton8, JoystickButton9, JoystickButton10, JoystickButton11, JoystickButton12, JoystickButton13, JoystickButton14, JoystickButton15, JoystickButton16, JoystickButton17, JoystickButton18, JoystickButton19
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static readonly string[] frameAxes = { "Mouse X", "Mouse Y", "Mouse ScrollWheel" };

        /// <summary>Host: pointer position in screen pixels; kept until the host moves it.</summary>
        public static Vector3 mousePosition { get; set; }
        /// <summary>Host: wheel notches of this frame (cleared by EndFrame).</summary>
        public static Vector2 mouseScrollDelta { get; set; }
        public static bool anyKeyDown => down.Count > 0;

        /// <summary>Host: press a key or mouse button (KeyCode.Mouse0/Mouse1); held until Release, "Down" for this frame.</summary>
        public static void Press(KeyCode key) { if (held.Add(key)) down.Add(key); }
        /// <summary>Host: release a key or mouse button; "Up" for this frame.</summary>
        public static void Release(KeyCode key) { if (held.Remove(key)) up.Add(key); }
        /// <summary>Host: set an axis. "Mouse X/Y/ScrollWheel" last one frame, others until changed.</summary>
        public static void SetAxis(string name, float value) => axes[name] = value;
        /// <summary>Called by Engine.Step at the end of each frame: clears the one-frame states.</summary>
        public static void EndFrame()
        {
            down.Clear(); up.Clear(); mouseScrollDelta = Vector2.zero;
            foreach (string n in frameAxes) axes.Remove(n);
        }
        /// <summary>Host: forget all input (for Engine.Reset).</summary>
        public static void Clear() { EndFrame(); held.Clear(); axes.Clear(); mousePosition = Vector3.zero; }

        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        public static bool GetKeyUp(KeyCode key) => up.Contains(key);
        public static bool GetKey(string name) => GetKey(Parse(name));
        public static bool GetKeyDown(string name) => GetKeyDown(Parse(name));
        public static bool GetMouseButton(int button) => GetKey(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonDown(int button) => GetKeyDown(KeyCode.Mouse0 + button);
        public static bool GetButton(string name) => name == "Jump" ? GetKey(KeyCode.Space) : GetAxisRaw(name) != 0;
        public static float GetAxis(string name) => GetAxisRaw(name);

        /// <summary>An axis the host set, else the default input manager's keys / wheel.</summary>
        public static float GetAxisRaw(string name)
        {
            if (axes.TryGetValue(name, out float v)) return v;
            switch (name)
            {
                case "Horizontal": return Keys(KeyCode.D, KeyCode.RightArrow) - Keys(KeyCode.A, KeyCode.LeftArrow);
                case "Vertical": return Keys(KeyCode.W, KeyCode.UpArrow) - Keys(KeyCode.S, KeyCode.DownArrow);
                case "Mouse ScrollWheel": return mouseScrollDelta.y * 0.1f;
                default: return 0f;
            }
        }

        static float Keys(KeyCode a, KeyCode b) => GetKey(a) || GetKey(b) ? 1f : 0f;
        static KeyCode Parse(string name) => Enum.TryParse(name.Replace(" ", ""), true, out KeyCode k) ? k : KeyCode.None;
    }
}
