// Stand-in for the Unity engine: input. The host sets the state before a frame through the
// members marked as stand-in API; the Unity members read it. Also Event, the on-screen keyboard
// (not supported here) and Cursor.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        static readonly HashSet<KeyCode> s_Keys = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> s_PrevKeys = new HashSet<KeyCode>();
        static readonly bool[] s_Buttons = new bool[3];
        static readonly bool[] s_PrevButtons = new bool[3];

        /// <summary>The mouse position in screen pixels, origin bottom left. Settable: stand-in API.</summary>
        public static Vector3 mousePosition { get; set; }

        /// <summary>The characters typed this frame. Settable: stand-in API; emptied after each frame.</summary>
        public static string inputString { get; set; } = "";

        public static string compositionString { get { return ""; } }

        public static IMECompositionMode imeCompositionMode { get; set; }

        /// <summary>Stand-in API: holds a key down or releases it.</summary>
        public static void SetKey(KeyCode key, bool down)
        {
            if (down) s_Keys.Add(key);
            else s_Keys.Remove(key);
        }

        /// <summary>Stand-in API: holds a mouse button (0 left, 1 right, 2 middle) down or releases it.</summary>
        public static void SetMouseButton(int button, bool down)
        {
            s_Buttons[button] = down;
        }

        public static bool GetKey(KeyCode key) { return s_Keys.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return s_Keys.Contains(key) && !s_PrevKeys.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return !s_Keys.Contains(key) && s_PrevKeys.Contains(key); }
        public static bool GetMouseButton(int button) { return s_Buttons[button]; }
        public static bool GetMouseButtonDown(int button) { return s_Buttons[button] && !s_PrevButtons[button]; }
        public static bool GetMouseButtonUp(int button) { return !s_Buttons[button] && s_PrevButtons[button]; }

        // Down and Up compare with the state at the end of the previous frame.
        internal static void EndFrame()
        {
            s_PrevKeys.Clear();
            s_PrevKeys.UnionWith(s_Keys);
            Array.Copy(s_Buttons, s_PrevButtons, s_Buttons.Length);
            inputString = "";
        }
    }

    public enum KeyCode
    {
        None = 0,
        Backspace = 8,
        Tab = 9,
        Return = 13,
        Escape = 27,
        A = 97,
        C = 99,
        J = 106,
        V = 118,
        X = 120,
        Delete = 127,
        KeypadEnter = 271,
        UpArrow = 273,
        DownArrow = 274,
        RightArrow = 275,
        LeftArrow = 276,
        Home = 278,
        End = 279,
        RightShift = 303,
        LeftShift = 304,
        RightControl = 305,
        LeftControl = 306
    }

    public enum IMECompositionMode
    {
        Auto = 0,
        On = 1,
        Off = 2
    }

    /// <summary>An input event for OnGUI. The host makes one with an object initialiser and
    /// hands it on through Engine.QueueEvent or straight to the code that takes an Event.</summary>
    public sealed class Event
    {
        public EventType type { get; set; }
        public char character { get; set; }
        public KeyCode keyCode { get; set; }
        public EventModifiers modifiers { get; set; }

        // Set by Engine.Step while it sends OnGUI, null otherwise.
        public static Event current { get; internal set; }
    }

    public enum EventType
    {
        KeyDown = 4,
        KeyUp = 5,
        Repaint = 7,
        Layout = 8
    }

    [Flags]
    public enum EventModifiers
    {
        None = 0,
        Shift = 1,
        Control = 2,
        Alt = 4,
        Command = 8
    }

    public sealed class TouchScreenKeyboard
    {
        TouchScreenKeyboard()
        {
        }

        public static bool isSupported { get { return false; } }

        public string text { get; set; }
        public bool done { get { return false; } }

        public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType, bool autocorrection, bool multiline)
        {
            return new TouchScreenKeyboard { text = text };
        }
    }

    public enum TouchScreenKeyboardType
    {
        Default = 0
    }

    public static class Cursor
    {
        /// <summary>Stand-in API: the texture last given to SetCursor (null for the system cursor).</summary>
        public static Texture2D currentTexture { get; private set; }

        public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode)
        {
            currentTexture = texture;
        }
    }

    public enum CursorMode
    {
        Auto = 0
    }
}
