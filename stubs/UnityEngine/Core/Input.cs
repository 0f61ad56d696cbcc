// Stand-in for the Unity engine's Input (UnityEngine): keys, virtual buttons and axes, and the mouse, as set by the host.
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
    public static class Input
    {
        static readonly HashSet<KeyCode> s_Keys = new HashSet<KeyCode>();
        static HashSet<KeyCode> s_PrevKeys = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> s_KeysDown = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> s_KeysUp = new HashSet<KeyCode>();

        static readonly HashSet<string> s_Buttons = new HashSet<string>();
        static HashSet<string> s_PrevButtons = new HashSet<string>();
        static readonly HashSet<string> s_ButtonsDown = new HashSet<string>();
        static readonly HashSet<string> s_ButtonsUp = new HashSet<string>();

        static readonly Dictionary<string, float> s_Axes = new Dictionary<string, float>();
        static Vector3 s_MousePosition;
        static string s_InputString = "";
        static string[] s_JoystickNames = new string[0];

        static Dictionary<string, KeyCode> s_KeyNames;

        // ---- Host side ----

        internal static void SetKey(KeyCode key, bool down)
        {
            if (down)
            {
                s_Keys.Add(key);
            }
            else
            {
                s_Keys.Remove(key);
            }
        }

        internal static void SetButton(string name, bool down)
        {
            if (down)
            {
                s_Buttons.Add(name);
            }
            else
            {
                s_Buttons.Remove(name);
            }
        }

        internal static void SetAxis(string name, float value)
        {
            s_Axes[name] = value;
        }

        internal static void SetJoystickNames(string[] names)
        {
            s_JoystickNames = names;
        }

        internal static void BeginFrame()
        {
            s_KeysDown.Clear();
            s_KeysUp.Clear();
            foreach (KeyCode k in s_Keys)
            {
                if (!s_PrevKeys.Contains(k))
                {
                    s_KeysDown.Add(k);
                }
            }
            foreach (KeyCode k in s_PrevKeys)
            {
                if (!s_Keys.Contains(k))
                {
                    s_KeysUp.Add(k);
                }
            }
            s_PrevKeys = new HashSet<KeyCode>(s_Keys);

            s_ButtonsDown.Clear();
            s_ButtonsUp.Clear();
            foreach (string b in s_Buttons)
            {
                if (!s_PrevButtons.Contains(b))
                {
                    s_ButtonsDown.Add(b);
                }
            }
            foreach (string b in s_PrevButtons)
            {
                if (!s_Buttons.Contains(b))
                {
                    s_ButtonsUp.Add(b);
                }
            }
            s_PrevButtons = new HashSet<string>(s_Buttons);

            // The text is built only from keys that went down this frame, in HashSet order. Letter
            // keys give lowercase whatever the Shift state, and symbols that need Shift never
            // appear, unlike Unity, whose inputString holds the characters actually typed.
            StringBuilder typed = new StringBuilder();
            foreach (KeyCode k in s_KeysDown)
            {
                int v = (int)k;
                if (v >= 32 && v < 127)
                {
                    typed.Append((char)v);
                }
                else if (k == KeyCode.Return || k == KeyCode.KeypadEnter)
                {
                    typed.Append('\n');
                }
                else if (k == KeyCode.Backspace)
                {
                    typed.Append('\b');
                }
            }
            s_InputString = typed.ToString();
        }

        internal static void Reset()
        {
            s_Keys.Clear();
            s_PrevKeys.Clear();
            s_KeysDown.Clear();
            s_KeysUp.Clear();
            s_Buttons.Clear();
            s_PrevButtons.Clear();
            s_ButtonsDown.Clear();
            s_ButtonsUp.Clear();
            s_Axes.Clear();
            s_MousePosition = Vector3.zero;
            s_InputString = "";
            s_JoystickNames = new string[0];
        }

        // ---- Keys ----

        public static bool GetKey(KeyCode key)
        {
            return s_Keys.Contains(key);
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return s_KeysDown.Contains(key);
        }

        public static bool GetKeyUp(KeyCode key)
        {
            return s_KeysUp.Contains(key);
        }

        public static bool GetKeyDown(string name)
        {
            return GetKeyDown(KeyFromName(name));
        }

        // Unity's key names: "a", "1", "space", "left shift", "up", "[1]", "f1", "mouse 0", "joystick button 0"...
        static KeyCode KeyFromName(string name)
        {
            if (s_KeyNames == null)
            {
                Dictionary<string, KeyCode> map = new Dictionary<string, KeyCode>(StringComparer.OrdinalIgnoreCase);
                for (char c = 'a'; c <= 'z'; c++)
                {
                    map[c.ToString()] = (KeyCode)c;
                }
                for (int i = 0; i <= 9; i++)
                {
                    map[i.ToString()] = KeyCode.Alpha0 + i;
                    map["[" + i + "]"] = KeyCode.Keypad0 + i;
                    map["mouse " + i] = KeyCode.Mouse0 + Math.Min(i, 6);
                }
                for (int i = 1; i <= 15; i++)
                {
                    map["f" + i] = KeyCode.F1 + (i - 1);
                }
                for (int i = 0; i < 20; i++)
                {
                    map["joystick button " + i] = KeyCode.JoystickButton0 + i;
                    for (int j = 1; j <= 8; j++)
                    {
                        map["joystick " + j + " button " + i] = KeyCode.JoystickButton0 + 20 * j + i;
                    }
                }
                map["space"] = KeyCode.Space;
                map["return"] = KeyCode.Return;
                map["enter"] = KeyCode.KeypadEnter;
                map["escape"] = KeyCode.Escape;
                map["tab"] = KeyCode.Tab;
                map["backspace"] = KeyCode.Backspace;
                map["delete"] = KeyCode.Delete;
                map["insert"] = KeyCode.Insert;
                map["home"] = KeyCode.Home;
                map["end"] = KeyCode.End;
                map["page up"] = KeyCode.PageUp;
                map["page down"] = KeyCode.PageDown;
                map["up"] = KeyCode.UpArrow;
                map["down"] = KeyCode.DownArrow;
                map["left"] = KeyCode.LeftArrow;
                map["right"] = KeyCode.RightArrow;
                map["left shift"] = KeyCode.LeftShift;
                map["right shift"] = KeyCode.RightShift;
                map["left ctrl"] = KeyCode.LeftControl;
                map["right ctrl"] = KeyCode.RightControl;
                map["left alt"] = KeyCode.LeftAlt;
                map["right alt"] = KeyCode.RightAlt;
                map["left cmd"] = KeyCode.LeftCommand;
                map["right cmd"] = KeyCode.RightCommand;
                map["[+]"] = KeyCode.KeypadPlus;
                map["[-]"] = KeyCode.KeypadMinus;
                map["[*]"] = KeyCode.KeypadMultiply;
                map["[/]"] = KeyCode.KeypadDivide;
                map["[.]"] = KeyCode.KeypadPeriod;
                map["-"] = KeyCode.Minus;
                map["="] = KeyCode.Equals;
                map[","] = KeyCode.Comma;
                map["."] = KeyCode.Period;
                map["/"] = KeyCode.Slash;
                s_KeyNames = map;
            }
            KeyCode key;
            if (name != null && s_KeyNames.TryGetValue(name, out key))
            {
                return key;
            }
            throw new ArgumentException("Input Key named: " + name + " is unknown");
        }

        // ---- Virtual buttons and axes (unknown names read as released / zero) ----

        public static bool GetButton(string buttonName)
        {
            // Unlike Unity, which throws an ArgumentException for a button name not set up in its
            // input settings.
            return s_Buttons.Contains(buttonName);
        }

        public static bool GetButtonDown(string buttonName)
        {
            return s_ButtonsDown.Contains(buttonName);
        }

        public static bool GetButtonUp(string buttonName)
        {
            return s_ButtonsUp.Contains(buttonName);
        }

        public static float GetAxis(string axisName)
        {
            // Unity throws an ArgumentException for an axis that is not set up and smooths
            // keyboard-driven axes. Here it is a plain lookup of the value last given to SetAxis.
            float v;
            return s_Axes.TryGetValue(axisName, out v) ? v : 0f;
        }

        public static float GetAxisRaw(string axisName)
        {
            // This gives exactly what GetAxis gives, while in Unity only the raw reading skips the
            // smoothing.
            return GetAxis(axisName);
        }

        // ---- Mouse ----

        public static Vector3 mousePosition
        {
            // Nothing in this class sets s_MousePosition except Reset, which zeroes it, so this
            // always reads Vector3.zero, unlike Unity, which reports the pointer's screen position
            // in pixels.
            get { return s_MousePosition; }
        }

        public static bool GetMouseButton(int button)
        {
            return GetKey(KeyCode.Mouse0 + button);
        }

        public static bool GetMouseButtonDown(int button)
        {
            return GetKeyDown(KeyCode.Mouse0 + button);
        }

        public static bool GetMouseButtonUp(int button)
        {
            return GetKeyUp(KeyCode.Mouse0 + button);
        }

        // ---- Any ----

        public static bool anyKey
        {
            get { return s_Keys.Count > 0 || s_Buttons.Count > 0; }
        }

        public static bool anyKeyDown
        {
            get { return s_KeysDown.Count > 0 || s_ButtonsDown.Count > 0; }
        }

        public static string inputString
        {
            get { return s_InputString; }
        }

        public static string[] GetJoystickNames()
        {
            return (string[])s_JoystickNames.Clone();
        }
    }
}
