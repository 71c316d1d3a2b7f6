// Stand-in for the engine's immediate-mode GUI (GUI, GUILayout, GUIStyle, GUISkin, GUIUtility, TextEditor).
// It draws nothing; GUIHost (stand-in only) types and presses for the next frame and keeps what was drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>Stand-in only: what the host types and presses, and what the GUI drew this frame.</summary>
    public static class GUIHost
    {
        internal static string Typed;
        internal static readonly List<string> Pressed = new List<string>();

        /// <summary>The labels drawn this frame, in order.</summary>
        public static readonly List<string> Labels = new List<string>();

        /// <summary>The button texts drawn this frame, in order.</summary>
        public static readonly List<string> Buttons = new List<string>();

        /// <summary>In the next frame, the first text area drawn holds this text, as if the user had typed it.</summary>
        public static void Type(string text)
        {
            Typed = text;
        }

        /// <summary>In the next frame, the first button drawn with this text reports a click.</summary>
        public static void Press(string buttonText)
        {
            Pressed.Add(buttonText);
        }

        internal static void BeginFrame()
        {
            Labels.Clear();
            Buttons.Clear();
        }

        /// <summary>Input lasts one frame, as the engine's GUI events do.</summary>
        internal static void EndFrame()
        {
            Typed = null;
            Pressed.Clear();
        }

        internal static bool Button(string text)
        {
            Buttons.Add(text);
            return Pressed.Remove(text);
        }
    }

    public class GUIStyleState
    {
        public Texture2D background { get; set; }
    }

    public class GUIStyle
    {
        public GUIStyle()
        {
            normal = new GUIStyleState();
        }

        public GUIStyle(GUIStyle other)
        {
            fontSize = other.fontSize;
            normal = new GUIStyleState { background = other.normal.background };
        }

        public int fontSize { get; set; }
        public GUIStyleState normal { get; set; }
    }

    public class GUISkin
    {
        public GUIStyle textArea { get; set; } = new GUIStyle();
        public GUIStyle scrollView { get; set; } = new GUIStyle();
    }

    public static class GUI
    {
        private static string _focused = string.Empty;

        public static GUISkin skin { get; set; } = new GUISkin();
        public static Color color { get; set; } = Color.white;
        public static Color backgroundColor { get; set; } = Color.white;

        // Control names matter only to FocusControl here, which is given the name itself.
        public static void SetNextControlName(string name)
        {
        }

        public static string TextArea(Rect position, string text, GUIStyle style)
        {
            if (GUIHost.Typed != null)
            {
                text = GUIHost.Typed;
                GUIHost.Typed = null;
            }
            return text;
        }

        public static bool Button(Rect position, string text)
        {
            return GUIHost.Button(text);
        }

        public static void FocusControl(string name)
        {
            _focused = name;
            GUIUtility.keyboardControl = name.GetHashCode();
        }

        public static string GetNameOfFocusedControl()
        {
            return _focused;
        }
    }

    // Layout groups place nothing: the stand-in draws nothing.
    public static class GUILayout
    {
        public static void BeginArea(Rect screenRect)
        {
        }

        public static void EndArea()
        {
        }

        public static Vector2 BeginScrollView(Vector2 scrollPosition)
        {
            return scrollPosition;
        }

        public static void EndScrollView()
        {
        }

        public static void BeginVertical()
        {
        }

        public static void EndVertical()
        {
        }

        public static void Label(string text)
        {
            GUIHost.Labels.Add(text);
        }

        public static bool Button(string text, GUIStyle style)
        {
            return GUIHost.Button(text);
        }

        public static bool Button(string text)
        {
            return GUIHost.Button(text);
        }

        public static void BeginHorizontal()
        {
        }

        public static void EndHorizontal()
        {
        }

        public static void Space(float pixels)
        {
        }
    }

    public static class GUIUtility
    {
        private static readonly Dictionary<int, object> States = new Dictionary<int, object>();

        public static int keyboardControl { get; set; }

        /// <summary>The state object of a control, made on first use.</summary>
        public static object GetStateObject(Type type, int controlID)
        {
            object state;
            if (!States.TryGetValue(controlID, out state) || !type.IsInstanceOfType(state))
            {
                state = Activator.CreateInstance(type);
                States[controlID] = state;
            }
            return state;
        }
    }

    public class TextEditor
    {
        public Vector2 graphicalCursorPos;

        public void MoveCursorToPosition(Vector2 position)
        {
            graphicalCursorPos = position;
        }
    }
}
