// Stand-in for the Unity engine's immediate-mode GUI (GUI, GUILayout, GUIStyle, GUISkin): nothing is drawn; what
// the scripts draw in OnGUI is recorded for the host's dump, a button press and typed text come from the host.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// BeginFrame and EndFrame bracket each OnGUI pass. Drawing calls append lines to a fresh list
    /// that EndFrame publishes as LastFrame. Each button or toggle call uses up one queued press of
    /// its label, and text fields take queued strings oldest first. Presses still queued at
    /// EndFrame are dropped, while typed text waits until a field is drawn.
    /// </summary>
    public enum TextAnchor { UpperLeft = 0, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
    public enum FontStyle { Normal = 0, Bold, Italic, BoldAndItalic }

    public class GUIStyleState
    {
        public Color textColor { get; set; } = Color.white;
        public Texture2D background { get; set; }
    }

    public class GUIStyle
    {
        public GUIStyle() { normal = new GUIStyleState(); }
        /// <summary>
        /// Copies only the text color, font size, alignment, font style and word wrap, so richText,
        /// font and the background keep their defaults, whereas Unity's copy constructor copies
        /// every setting.
        /// </summary>
        public GUIStyle(GUIStyle other) : this()
        {
            if (other == null) return;
            normal.textColor = other.normal.textColor;
            fontSize = other.fontSize; alignment = other.alignment; fontStyle = other.fontStyle; wordWrap = other.wordWrap;
        }
        public GUIStyleState normal { get; set; }
        public int fontSize { get; set; }
        public TextAnchor alignment { get; set; }
        public FontStyle fontStyle { get; set; }
        public bool wordWrap { get; set; }
        public bool richText { get; set; }
        public Font font { get; set; }
        /// <summary>
        /// Any name gives a new default style here, whereas Unity looks the name up in the current
        /// GUI.skin.
        /// </summary>
        public static implicit operator GUIStyle(string name) { return new GUIStyle(); }
    }

    public class GUISkin : Object
    {
        public GUIStyle label { get; set; } = new GUIStyle();
        public GUIStyle button { get; set; } = new GUIStyle();
        public GUIStyle box { get; set; } = new GUIStyle();
        public GUIStyle textField { get; set; } = new GUIStyle();
        public GUIStyle textArea { get; set; } = new GUIStyle();
        public GUIStyle toggle { get; set; } = new GUIStyle();
        public GUIStyle window { get; set; } = new GUIStyle();
        public Font font { get; set; }
        /// <summary>
        /// Names must match these lowercase keys exactly, and an unknown name quietly gives a new
        /// default style, whereas Unity logs a warning for a style it cannot find.
        /// </summary>
        public GUIStyle GetStyle(string styleName)
        {
            switch (styleName)
            {
                case "label": return label;
                case "button": return button;
                case "box": return box;
                case "textfield": return textField;
                case "textarea": return textArea;
                case "toggle": return toggle;
                case "window": return window;
                default: return new GUIStyle();
            }
        }
    }

    public class GUIContent
    {
        public GUIContent() { text = string.Empty; }
        public GUIContent(string text) { this.text = text; }
        public GUIContent(string text, Texture image) { this.text = text; this.image = image; }
        public string text { get; set; }
        public Texture image { get; set; }
        public string tooltip { get; set; }
        public static GUIContent none { get { return new GUIContent(); } }
    }

    public sealed class GUILayoutOption
    {
        internal GUILayoutOption(string kind, float value) { Kind = kind; Value = value; }
        internal string Kind { get; private set; }
        internal float Value { get; private set; }
    }

    public enum EventType { MouseDown = 0, MouseUp = 1, MouseDrag = 3, KeyDown = 4, KeyUp = 5, Repaint = 7, Layout = 8, Used = 12 }

    public class Event
    {
        /// <summary>
        /// Never null here and starts as Repaint, whereas Unity sets Event.current only while GUI
        /// code runs.
        /// </summary>
        public static Event current { get; internal set; } = new Event();
        public EventType type { get; set; } = EventType.Repaint;
        public KeyCode keyCode { get; set; }
        public bool isKey { get { return type == EventType.KeyDown || type == EventType.KeyUp; } }
        public Vector2 mousePosition { get; set; }
        public void Use() { type = EventType.Used; }
    }

    public static class GUI
    {
        static readonly List<string> s_pressed = new List<string>();
        static readonly List<string> s_typed = new List<string>();
        static List<string> s_drawing = new List<string>();

        /// <summary>What OnGUI drew in the last frame ("label: ...", "button: ...", "field: ...").</summary>
        public static List<string> LastFrame { get; private set; } = new List<string>();

        /// <summary>The host presses the GUI button with this label at the next OnGUI.</summary>
        public static void PressButton(string label) { lock (s_pressed) s_pressed.Add(label); }
        /// <summary>The host types this text into the next GUI text field drawn.</summary>
        public static void TypeText(string text) { lock (s_typed) s_typed.Add(text); }
        public static bool HasPendingInput { get { lock (s_pressed) lock (s_typed) return s_pressed.Count > 0 || s_typed.Count > 0; } }

        internal static void BeginFrame() { s_drawing = new List<string>(); }
        internal static void EndFrame()
        {
            LastFrame = s_drawing;
            lock (s_pressed) s_pressed.Clear();
        }

        internal static bool Pressed(string label)
        {
            s_drawing.Add("button: " + label);
            // Remove takes out one matching press, so a second button with the same label in the
            // same frame returns false.
            lock (s_pressed) return label != null && s_pressed.Remove(label);
        }
        internal static string Field(string text)
        {
            lock (s_typed)
                if (s_typed.Count > 0) { text = s_typed[0]; s_typed.RemoveAt(0); }
            s_drawing.Add("field: " + text);
            return text;
        }
        internal static void Drawn(string kind, string text) { s_drawing.Add(kind + ": " + text); }

        public static GUISkin skin { get; set; } = new GUISkin();
        public static Color color { get; set; } = Color.white;
        public static Color backgroundColor { get; set; } = Color.white;
        public static Color contentColor { get; set; } = Color.white;
        public static int depth { get; set; }
        public static bool enabled { get; set; } = true;
        public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;

        public static void Label(Rect position, string text) { Drawn("label", text); }
        public static void Label(Rect position, string text, GUIStyle style) { Drawn("label", text); }
        public static void Label(Rect position, GUIContent content) { Drawn("label", content.text); }
        public static void Label(Rect position, GUIContent content, GUIStyle style) { Drawn("label", content.text); }
        public static void Label(Rect position, Texture image) { }
        public static void Box(Rect position, string text) { Drawn("box", text); }
        public static void Box(Rect position, string text, GUIStyle style) { Drawn("box", text); }
        public static bool Button(Rect position, string text) { return Pressed(text); }
        public static bool Button(Rect position, string text, GUIStyle style) { return Pressed(text); }
        public static bool Button(Rect position, GUIContent content) { return Pressed(content.text); }
        public static string TextField(Rect position, string text) { return Field(text); }
        public static string TextField(Rect position, string text, GUIStyle style) { return Field(text); }
        public static string TextArea(Rect position, string text) { return Field(text); }
        public static bool Toggle(Rect position, bool value, string text) { return Pressed(text) ? !value : value; }
        public static void DrawTexture(Rect position, Texture image) { }
        public static void BeginGroup(Rect position) { }
        public static void BeginGroup(Rect position, GUIStyle style) { }
        public static void EndGroup() { }
        public static float HorizontalSlider(Rect position, float value, float leftValue, float rightValue) { return value; }
    }

    public static class GUILayout
    {
        public static GUILayoutOption Width(float width) { return new GUILayoutOption("Width", width); }
        public static GUILayoutOption Height(float height) { return new GUILayoutOption("Height", height); }
        public static GUILayoutOption MinWidth(float width) { return new GUILayoutOption("MinWidth", width); }
        public static GUILayoutOption MinHeight(float height) { return new GUILayoutOption("MinHeight", height); }
        public static GUILayoutOption MaxWidth(float width) { return new GUILayoutOption("MaxWidth", width); }
        public static GUILayoutOption ExpandWidth(bool expand) { return new GUILayoutOption("ExpandWidth", expand ? 1 : 0); }

        public static void Label(string text, params GUILayoutOption[] options) { GUI.Drawn("label", text); }
        public static void Label(string text, GUIStyle style, params GUILayoutOption[] options) { GUI.Drawn("label", text); }
        public static void Label(GUIContent content, params GUILayoutOption[] options) { GUI.Drawn("label", content.text); }
        public static void Label(Texture image, params GUILayoutOption[] options) { }
        public static void Box(string text, params GUILayoutOption[] options) { GUI.Drawn("box", text); }
        public static bool Button(string text, params GUILayoutOption[] options) { return GUI.Pressed(text); }
        public static bool Button(string text, GUIStyle style, params GUILayoutOption[] options) { return GUI.Pressed(text); }
        public static bool Button(GUIContent content, params GUILayoutOption[] options) { return GUI.Pressed(content.text); }
        public static bool Toggle(bool value, string text, params GUILayoutOption[] options) { return GUI.Pressed(text) ? !value : value; }
        public static string TextField(string text, params GUILayoutOption[] options) { return GUI.Field(text); }
        /// <summary>
        /// maxLength is ignored, so typed text longer than it comes back whole, whereas Unity cuts
        /// input at maxLength.
        /// </summary>
        public static string TextField(string text, int maxLength, params GUILayoutOption[] options) { return GUI.Field(text); }
        public static string TextField(string text, GUIStyle style, params GUILayoutOption[] options) { return GUI.Field(text); }
        public static string TextArea(string text, params GUILayoutOption[] options) { return GUI.Field(text); }
        public static string TextArea(string text, GUIStyle style, params GUILayoutOption[] options) { return GUI.Field(text); }
        /// <summary>
        /// Every label is recorded as a button, and each pressed one sets the selection, so the
        /// last pressed in the array wins: presses of texts[0] and texts[2] give 2.
        /// </summary>
        public static int SelectionGrid(int selected, string[] texts, int xCount, params GUILayoutOption[] options)
        {
            for (int i = 0; i < texts.Length; i++) if (GUI.Pressed(texts[i])) selected = i;
            return selected;
        }
        public static int Toolbar(int selected, string[] texts, params GUILayoutOption[] options) { return SelectionGrid(selected, texts, texts.Length, options); }
        public static float HorizontalSlider(float value, float leftValue, float rightValue, params GUILayoutOption[] options)
        {
            GUI.Drawn("slider", value.ToString());
            return value;
        }
        public static void BeginHorizontal(params GUILayoutOption[] options) { }
        public static void BeginHorizontal(GUIStyle style, params GUILayoutOption[] options) { }
        public static void EndHorizontal() { }
        public static void BeginVertical(params GUILayoutOption[] options) { }
        public static void BeginVertical(GUIStyle style, params GUILayoutOption[] options) { }
        public static void EndVertical() { }
        public static void BeginArea(Rect screenRect) { }
        public static void EndArea() { }
        public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options) { return scrollPosition; }
        public static void EndScrollView() { }
        public static void Space(float pixels) { }
        public static void FlexibleSpace() { }
    }
}
