// Stand-in for Unity's immediate-mode GUI (GUI, GUILayout, GUIStyle, GUISkin, Event ...): nothing is drawn.
// A button or toggle returns true (a toggle flips) when the host has queued a press of its label
// (EngineInput.Press, "label#N" for the N-th drawn in a frame); the text field that has the focus (the
// focused control by name, else the first drawn) returns the typed text (EngineInput.TypeLine) once.
// The labels and text fields drawn in a frame are kept for the host (EngineInput.DrawnLabels).
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

    public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }

    public enum EventType { MouseDown = 0, MouseUp = 1, MouseMove = 2, MouseDrag = 3, KeyDown = 4, KeyUp = 5, ScrollWheel = 6, Repaint = 7, Layout = 8, Used = 12 }

    public class RectOffset
    {
        public int left, right, top, bottom;
        public RectOffset() { }
        public RectOffset(int left, int right, int top, int bottom) { this.left = left; this.right = right; this.top = top; this.bottom = bottom; }
        public int horizontal { get { return left + right; } }
        public int vertical { get { return top + bottom; } }
    }

    public class GUIStyleState
    {
        public Texture2D background { get; set; }
        public Color textColor { get; set; }
    }

    public class GUIStyle
    {
        public GUIStyle() { }

        public GUIStyle(GUIStyle other)
        {
            if (other == null) return;
            name = other.name;
            fontSize = other.fontSize;
            fontStyle = other.fontStyle;
            alignment = other.alignment;
            wordWrap = other.wordWrap;
            richText = other.richText;
            fixedWidth = other.fixedWidth;
            fixedHeight = other.fixedHeight;
            stretchWidth = other.stretchWidth;
            stretchHeight = other.stretchHeight;
            padding = new RectOffset(other.padding.left, other.padding.right, other.padding.top, other.padding.bottom);
            margin = new RectOffset(other.margin.left, other.margin.right, other.margin.top, other.margin.bottom);
            normal.textColor = other.normal.textColor; normal.background = other.normal.background;
            hover.textColor = other.hover.textColor; hover.background = other.hover.background;
            onHover.textColor = other.onHover.textColor; onHover.background = other.onHover.background;
        }

        public string name { get; set; }
        public int fontSize { get; set; }
        public FontStyle fontStyle { get; set; }
        public TextAnchor alignment { get; set; }
        public bool wordWrap { get; set; }
        public bool richText { get; set; }
        public float fixedWidth { get; set; }
        public float fixedHeight { get; set; }
        public bool stretchWidth { get; set; }
        public bool stretchHeight { get; set; }
        public RectOffset padding { get; set; } = new RectOffset();
        public RectOffset margin { get; set; } = new RectOffset();
        public GUIStyleState normal { get; set; } = new GUIStyleState();
        public GUIStyleState hover { get; set; } = new GUIStyleState();
        public GUIStyleState active { get; set; } = new GUIStyleState();
        public GUIStyleState onNormal { get; set; } = new GUIStyleState();
        public GUIStyleState onHover { get; set; } = new GUIStyleState();
        public GUIStyleState onActive { get; set; } = new GUIStyleState();

        public static implicit operator GUIStyle(string styleName) { return new GUIStyle { name = styleName }; }
    }

    public class GUISkin : ScriptableObject
    {
        public GUIStyle box { get; set; } = new GUIStyle { name = "box" };
        public GUIStyle label { get; set; } = new GUIStyle { name = "label", fontSize = 12 };
        public GUIStyle button { get; set; } = new GUIStyle { name = "button", fontSize = 12 };
        public GUIStyle toggle { get; set; } = new GUIStyle { name = "toggle", fontSize = 12 };
        public GUIStyle textField { get; set; } = new GUIStyle { name = "textfield", fontSize = 12 };
        public GUIStyle textArea { get; set; } = new GUIStyle { name = "textarea", fontSize = 12 };
        public GUIStyle window { get; set; } = new GUIStyle { name = "window" };
        public GUIStyle scrollView { get; set; } = new GUIStyle { name = "scrollview" };
    }

    public sealed class GUILayoutOption
    {
        internal readonly string kind;
        internal readonly object value;
        internal GUILayoutOption(string kind, object value) { this.kind = kind; this.value = value; }
    }

    /// <summary>The current IMGUI event: a KeyDown of the first key pressed this frame (Input stand-in), else Repaint.</summary>
    public class Event
    {
        public EventType type { get; set; }
        public KeyCode keyCode { get; set; }
        public char character { get; set; }
        public Vector2 mousePosition { get; set; }

        public void Use() { type = EventType.Used; }

        public static Event current
        {
            get
            {
                foreach (KeyCode key in new[] { KeyCode.Return, KeyCode.Escape, KeyCode.UpArrow, KeyCode.DownArrow, KeyCode.LeftArrow, KeyCode.RightArrow, KeyCode.Tab, KeyCode.Space, KeyCode.Backspace })
                {
                    if (Input.GetKeyDown(key)) return new Event { type = EventType.KeyDown, keyCode = key };
                }
                return new Event { type = EventType.Repaint };
            }
        }

        /// <summary>A key event from a key name such as "return".</summary>
        public static Event KeyboardEvent(string key)
        {
            KeyCode code = Input.KeyFromName((key ?? string.Empty).ToLowerInvariant());
            return new Event { type = EventType.KeyDown, keyCode = code };
        }

        public override bool Equals(object obj)
        {
            Event other = obj as Event;
            return other != null && other.type == type && other.keyCode == keyCode;
        }

        public override int GetHashCode() { return ((int)type << 16) ^ (int)keyCode; }

        public static bool operator ==(Event a, Event b) { return ReferenceEquals(a, null) ? ReferenceEquals(b, null) : a.Equals(b); }
        public static bool operator !=(Event a, Event b) { return !(a == b); }
    }

    public class GUI
    {
        private static GUISkin currentSkin;
        private static string nextControlName;
        private static string focusedControl;

        public static Color color { get; set; } = Color.white;
        public static Color backgroundColor { get; set; } = Color.white;
        public static Color contentColor { get; set; } = Color.white;
        public static bool enabled { get; set; } = true;

        public static GUISkin skin
        {
            get { return currentSkin ?? (currentSkin = ScriptableObject.CreateInstance<GUISkin>()); }
            set { currentSkin = value; }
        }

        public static void SetNextControlName(string name) { nextControlName = name; }
        public static string GetNameOfFocusedControl() { return focusedControl ?? string.Empty; }
        public static void FocusControl(string name) { focusedControl = name; }

        private static readonly Dictionary<string, int> drawnButtons = new Dictionary<string, int>();
        private static List<string> drawnLabels = new List<string>();
        private static List<string> drawnNames = new List<string>(), lastDrawnNames = new List<string>();
        private static int drawnTextFields;

        [ModuleInitializer]
        internal static void Register() { EngineLoop.AfterOnGUI += EndFrame; }

        private static void EndFrame()
        {
            EngineInput.DrawnLabels = drawnLabels;
            EngineInput.DrawnTextFields = drawnTextFields;
            drawnLabels = new List<string>();
            lastDrawnNames = drawnNames;
            drawnNames = new List<string>();
            drawnButtons.Clear();
            drawnTextFields = 0;
        }

        internal static bool Pressed(string label)
        {
            nextControlName = null;
            if (label == null) return false;
            int number;
            drawnButtons.TryGetValue(label, out number);
            drawnButtons[label] = ++number;
            return enabled && EngineInput.ConsumePress(label, number);
        }

        internal static void Drawn(string label) { if (!string.IsNullOrEmpty(label)) drawnLabels.Add(label); }

        internal static string Typed(string text)
        {
            string name = nextControlName;
            nextControlName = null;
            if (name != null) drawnNames.Add(name);
            drawnTextFields++;
            string line = EngineInput.PendingText;
            if (!enabled || line == null) return text;
            // The focused control if it was drawn last frame, else the first field drawn (as a finger taps it).
            bool focused = !string.IsNullOrEmpty(focusedControl) && lastDrawnNames.Contains(focusedControl) ? name == focusedControl : drawnTextFields == 1;
            if (!focused) return text;
            EngineInput.PendingText = null;
            focusedControl = name;
            return line;
        }

        internal static int Selected(int selected, string[] labels)
        {
            if (labels == null) return selected;
            for (int i = 0; i < labels.Length; i++)
            {
                if (Pressed(labels[i])) return i;
            }
            return selected;
        }

        public static void Label(Rect position, string text) { Drawn(text); }
        public static void Label(Rect position, string text, GUIStyle style) { Drawn(text); }
        public static bool Button(Rect position, string text) { return Pressed(text); }
        public static bool Button(Rect position, string text, GUIStyle style) { return Pressed(text); }
        public static bool Toggle(Rect position, bool value, string text) { return Pressed(text) ? !value : value; }
        public static string TextField(Rect position, string text) { return Typed(text); }
        public static string TextField(Rect position, string text, GUIStyle style) { return Typed(text); }
        public static Rect Window(int id, Rect clientRect, Action<int> func, string text) { if (func != null) func(id); return clientRect; }
    }

    public class GUILayout
    {
        public static GUILayoutOption Width(float width) { return new GUILayoutOption("width", width); }
        public static GUILayoutOption Height(float height) { return new GUILayoutOption("height", height); }
        public static GUILayoutOption ExpandWidth(bool expand) { return new GUILayoutOption("expandWidth", expand); }
        public static GUILayoutOption ExpandHeight(bool expand) { return new GUILayoutOption("expandHeight", expand); }

        public static void Label(string text, params GUILayoutOption[] options) { GUI.Drawn(text); }
        public static void Label(string text, GUIStyle style, params GUILayoutOption[] options) { GUI.Drawn(text); }
        public static void Box(string text, params GUILayoutOption[] options) { GUI.Drawn(text); }
        public static void Box(string text, GUIStyle style, params GUILayoutOption[] options) { GUI.Drawn(text); }

        public static bool Button(string text, params GUILayoutOption[] options) { return GUI.Pressed(text); }
        public static bool Button(string text, GUIStyle style, params GUILayoutOption[] options) { return GUI.Pressed(text); }
        public static bool RepeatButton(string text, params GUILayoutOption[] options) { return GUI.Pressed(text); }
        public static bool RepeatButton(string text, GUIStyle style, params GUILayoutOption[] options) { return GUI.Pressed(text); }

        public static bool Toggle(bool value, string text, params GUILayoutOption[] options) { return GUI.Pressed(text) ? !value : value; }
        public static bool Toggle(bool value, string text, GUIStyle style, params GUILayoutOption[] options) { return GUI.Pressed(text) ? !value : value; }

        public static int Toolbar(int selected, string[] texts, params GUILayoutOption[] options) { return GUI.Selected(selected, texts); }
        public static int Toolbar(int selected, string[] texts, GUIStyle style, params GUILayoutOption[] options) { return GUI.Selected(selected, texts); }
        public static int SelectionGrid(int selected, string[] texts, int xCount, params GUILayoutOption[] options) { return GUI.Selected(selected, texts); }
        public static int SelectionGrid(int selected, string[] texts, int xCount, GUIStyle style, params GUILayoutOption[] options) { return GUI.Selected(selected, texts); }

        public static string TextField(string text, params GUILayoutOption[] options) { return GUI.Typed(text); }
        public static string TextField(string text, GUIStyle style, params GUILayoutOption[] options) { return GUI.Typed(text); }
        public static string TextField(string text, int maxLength, GUIStyle style, params GUILayoutOption[] options) { return GUI.Typed(text); }
        public static string TextArea(string text, params GUILayoutOption[] options) { return GUI.Typed(text); }
        public static string TextArea(string text, GUIStyle style, params GUILayoutOption[] options) { return GUI.Typed(text); }

        public static void Space(float pixels) { }
        public static void FlexibleSpace() { }

        public static void BeginHorizontal(params GUILayoutOption[] options) { }
        public static void BeginHorizontal(GUIStyle style, params GUILayoutOption[] options) { }
        public static void EndHorizontal() { }
        public static void BeginVertical(params GUILayoutOption[] options) { }
        public static void BeginVertical(GUIStyle style, params GUILayoutOption[] options) { }
        public static void EndVertical() { }
        public static void BeginArea(Rect screenRect) { }
        public static void BeginArea(Rect screenRect, string text) { }
        public static void BeginArea(Rect screenRect, string text, GUIStyle style) { }
        public static void EndArea() { }

        public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options) { return scrollPosition; }
        public static Vector2 BeginScrollView(Vector2 scrollPosition, GUIStyle style, params GUILayoutOption[] options) { return scrollPosition; }
        public static Vector2 BeginScrollView(Vector2 scrollPosition, bool alwaysShowHorizontal, bool alwaysShowVertical, params GUILayoutOption[] options) { return scrollPosition; }
        public static void EndScrollView() { }

        public class HorizontalScope : IDisposable
        {
            public HorizontalScope(params GUILayoutOption[] options) { }
            public HorizontalScope(GUIStyle style, params GUILayoutOption[] options) { }
            public void Dispose() { }
        }

        public class VerticalScope : IDisposable
        {
            public VerticalScope(params GUILayoutOption[] options) { }
            public VerticalScope(GUIStyle style, params GUILayoutOption[] options) { }
            public void Dispose() { }
        }

    }
}
