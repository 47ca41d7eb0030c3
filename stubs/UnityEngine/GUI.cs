// Stand-in for the engine (Unity): the immediate-mode GUI (GUI, GUILayout, styles, Event), drawing nothing.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Immediate-mode controls. Each control that shows text records it in the frame's list of drawn texts;
    /// a click the host queued on a text makes the button drawn with that text return true (or the toggle
    /// flip), and a GUI.Button whose rectangle holds a label drawn with that text in the last frame counts
    /// as clicked too; typed text goes to the text field named by SetNextControlName.
    /// </summary>
    public static class GUI
    {
        public delegate void WindowFunction(int id);

        private static GUISkin _skin;

        public static Color color { get; set; } = Color.white;

        public static GUISkin skin
        {
            get => _skin ?? (_skin = new GUISkin());
            set => _skin = value;
        }

        public static void Label(Rect position, string text, GUIStyle style)
        {
            ImmediateGui.Record(text, position);
        }

        public static bool Button(Rect position, string text, GUIStyle style)
        {
            ImmediateGui.Record(text, position);
            return ImmediateGui.TakeClick(text, position);
        }

        public static void DrawTexture(Rect position, Texture image)
        {
        }

        /// <summary>
        /// Lets the user drag the window by that area; the host never drags.
        /// </summary>
        public static void DragWindow(Rect position)
        {
        }

        public static void SetNextControlName(string name)
        {
            ImmediateGui.nextControlName = name;
        }

        public static string GetNameOfFocusedControl() => ImmediateGui.focusedControl ?? "";
    }

    /// <summary>
    /// Immediate-mode controls placed by automatic layout. Only their texts and answers matter here.
    /// </summary>
    public static class GUILayout
    {
        public static void Label(string text, GUIStyle style, params GUILayoutOption[] options)
        {
            ImmediateGui.Record(text, null);
        }

        public static bool Button(string text, GUIStyle style, params GUILayoutOption[] options)
        {
            ImmediateGui.Record(text, null);
            return ImmediateGui.TakeClick(text, null);
        }

        public static bool Toggle(bool value, string text, GUIStyle style, params GUILayoutOption[] options)
        {
            ImmediateGui.Record(text, null);
            return ImmediateGui.TakeClick(text, null) ? !value : value;
        }

        /// <summary>
        /// Returns the text the host typed into this field (when it is the named one), else its input.
        /// </summary>
        public static string TextField(string text, GUIStyle style, params GUILayoutOption[] options)
        {
            string result = ImmediateGui.TakeTyped(text);
            ImmediateGui.Record(result, null);
            return result;
        }

        public static string TextArea(string text, GUIStyle style, params GUILayoutOption[] options)
        {
            string result = ImmediateGui.TakeTyped(text);
            ImmediateGui.Record(result, null);
            return result;
        }

        public static void Box(string text, params GUILayoutOption[] options)
        {
            ImmediateGui.Record(text, null);
        }

        public static void Space(float pixels)
        {
        }

        public static void FlexibleSpace()
        {
        }

        public static void BeginHorizontal(params GUILayoutOption[] options)
        {
        }

        public static void EndHorizontal()
        {
        }

        public static void BeginVertical(GUIStyle style, params GUILayoutOption[] options)
        {
        }

        public static void EndVertical()
        {
        }

        public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options) => scrollPosition;

        public static Vector2 BeginScrollView(Vector2 scrollPosition, GUIStyle style, params GUILayoutOption[] options) => scrollPosition;

        public static void EndScrollView()
        {
        }

        /// <summary>
        /// Records the title, runs the window's contents with positions relative to the window, and
        /// returns the rectangle (the host never drags windows).
        /// </summary>
        public static Rect Window(int id, Rect screenRect, GUI.WindowFunction func, string text, GUIStyle style, params GUILayoutOption[] options)
        {
            ImmediateGui.Record(text, screenRect);
            Vector2 outer = ImmediateGui.origin;
            ImmediateGui.origin = new Vector2(outer.x + screenRect.x, outer.y + screenRect.y);
            try
            {
                func(id);
            }
            finally
            {
                ImmediateGui.origin = outer;
            }
            return screenRect;
        }

        public static GUILayoutOption Width(float width) => new GUILayoutOption();

        public static GUILayoutOption Height(float height) => new GUILayoutOption();

        public static GUILayoutOption ExpandWidth(bool expand) => new GUILayoutOption();
    }

    /// <summary>
    /// A layout hint (width, height, expansion); layout is not computed here.
    /// </summary>
    public sealed class GUILayoutOption
    {
    }

    /// <summary>
    /// The look of a control; kept, not drawn. Copying a style copies its states and offsets.
    /// A string names a style of the current skin ("box", "label", …).
    /// </summary>
    public class GUIStyle
    {
        public GUIStyle()
        {
        }

        public GUIStyle(GUIStyle other)
        {
            name = other.name;
            normal = other.normal.Copy();
            onNormal = other.onNormal.Copy();
            hover = other.hover.Copy();
            active = other.active.Copy();
            border = other.border.Copy();
            padding = other.padding.Copy();
            fontSize = other.fontSize;
            fontStyle = other.fontStyle;
            alignment = other.alignment;
            wordWrap = other.wordWrap;
            fixedHeight = other.fixedHeight;
        }

        public string name { get; set; } = "";
        public GUIStyleState normal { get; set; } = new GUIStyleState();
        public GUIStyleState onNormal { get; set; } = new GUIStyleState();
        public GUIStyleState hover { get; set; } = new GUIStyleState();
        public GUIStyleState active { get; set; } = new GUIStyleState();
        public RectOffset border { get; set; } = new RectOffset();
        public RectOffset padding { get; set; } = new RectOffset();
        public int fontSize { get; set; }
        public FontStyle fontStyle { get; set; }
        public TextAnchor alignment { get; set; }
        public bool wordWrap { get; set; }
        public float fixedHeight { get; set; }

        public static implicit operator GUIStyle(string str) => GUI.skin.FindStyle(str);
    }

    /// <summary>
    /// Background and text colour of one state of a style.
    /// </summary>
    public class GUIStyleState
    {
        public Texture2D background { get; set; }
        public Color textColor { get; set; }

        internal GUIStyleState Copy() => new GUIStyleState { background = background, textColor = textColor };
    }

    /// <summary>
    /// Edge sizes of a rectangle (padding, borders).
    /// </summary>
    public class RectOffset
    {
        public RectOffset()
        {
        }

        public RectOffset(int left, int right, int top, int bottom)
        {
            this.left = left;
            this.right = right;
            this.top = top;
            this.bottom = bottom;
        }

        public int left { get; set; }
        public int right { get; set; }
        public int top { get; set; }
        public int bottom { get; set; }

        internal RectOffset Copy() => new RectOffset(left, right, top, bottom);
    }

    /// <summary>
    /// The set of named styles the controls use by default.
    /// </summary>
    public sealed class GUISkin
    {
        private readonly Dictionary<string, GUIStyle> _styles = new Dictionary<string, GUIStyle>();

        public GUIStyle label => FindStyle("label");
        public GUIStyle button => FindStyle("button");
        public GUIStyle toggle => FindStyle("toggle");
        public GUIStyle textField => FindStyle("textfield");
        public GUIStyle textArea => FindStyle("textarea");
        public GUIStyle window => FindStyle("window");

        /// <summary>
        /// The style of that name (case-insensitive), made on first use.
        /// </summary>
        internal GUIStyle FindStyle(string styleName)
        {
            string key = styleName.ToLowerInvariant();
            if (!_styles.TryGetValue(key, out GUIStyle style))
            {
                style = new GUIStyle { name = styleName };
                _styles[key] = style;
            }
            return style;
        }
    }

    public enum FontStyle
    {
        Normal,
        Bold,
        Italic,
        BoldAndItalic
    }

    public enum TextAnchor
    {
        UpperLeft,
        UpperCenter,
        UpperRight,
        MiddleLeft,
        MiddleCenter,
        MiddleRight,
        LowerLeft,
        LowerCenter,
        LowerRight
    }

    /// <summary>
    /// The GUI event OnGUI is handling: a key press on a frame where a key went down, else a repaint.
    /// </summary>
    public sealed class Event
    {
        public static Event current { get; internal set; }

        public EventType type { get; set; }

        public KeyCode keyCode { get; set; }

        public bool isKey => type == EventType.KeyDown;

        /// <summary>
        /// Marks the event as handled; later controls ignore it.
        /// </summary>
        public void Use()
        {
            type = EventType.Used;
        }
    }

    public enum EventType
    {
        KeyDown,
        Repaint,
        Used
    }

    /// <summary>
    /// The host side of the immediate-mode GUI: the queued click and typed texts, the focus, and the texts
    /// drawn in the running and the last frame.
    /// </summary>
    internal static class ImmediateGui
    {
        private static readonly List<string> Drawing = new List<string>();
        private static readonly List<(string text, Rect rect)> LabelRects = new List<(string, Rect)>();
        private static List<(string text, Rect rect)> _lastLabelRects = new List<(string, Rect)>();
        private static readonly Dictionary<string, string> QueuedTyped = new Dictionary<string, string>();
        private static readonly Dictionary<string, string> Typed = new Dictionary<string, string>();
        private static string _queuedClick;
        private static string _click;
        private static Vector2? _clickPoint;

        internal static IReadOnlyList<string> lastDrawn = new string[0];
        internal static string nextControlName;
        internal static string focusedControl;

        /// <summary>Screen position of the window being drawn (GUI rectangles inside it are relative to it).</summary>
        internal static Vector2 origin;

        internal static void QueueClick(string text) => _queuedClick = text;

        internal static void QueueTyped(string controlName, string text) => QueuedTyped[controlName] = text;

        /// <summary>
        /// Starts a frame's GUI: takes the queued click and texts, and sets Event.current from the first key
        /// pressed this frame.
        /// </summary>
        internal static void BeginFrame(IReadOnlyList<KeyCode> keysDown)
        {
            Drawing.Clear();
            LabelRects.Clear();
            _click = _queuedClick;
            _queuedClick = null;
            _clickPoint = null;
            if (_click != null)
            {
                foreach ((string text, Rect rect) in _lastLabelRects)
                {
                    if (Same(text, _click))
                    {
                        _clickPoint = new Vector2(rect.x + rect.width * 0.5f, rect.y + rect.height * 0.5f);
                        break;
                    }
                }
            }
            Typed.Clear();
            foreach (var pair in QueuedTyped) Typed[pair.Key] = pair.Value;
            QueuedTyped.Clear();
            GUI.color = Color.white;

            KeyCode key = KeyCode.None;
            foreach (KeyCode k in keysDown)
            {
                if (k < KeyCode.Mouse0)
                {
                    key = k;
                    break;
                }
            }
            Event.current = key == KeyCode.None ? new Event { type = EventType.Repaint } : new Event { type = EventType.KeyDown, keyCode = key };
        }

        /// <summary>Before each OnGUI call: no window, no pending control name.</summary>
        internal static void BeforeCall()
        {
            origin = new Vector2(0f, 0f);
            nextControlName = null;
        }

        internal static void EndFrame()
        {
            lastDrawn = Drawing.ToArray();
            _lastLabelRects = new List<(string, Rect)>(LabelRects);
            _click = null;
            _clickPoint = null;
            Typed.Clear();
            Event.current = null;
        }

        internal static void Reset()
        {
            Drawing.Clear();
            LabelRects.Clear();
            _lastLabelRects.Clear();
            QueuedTyped.Clear();
            Typed.Clear();
            _queuedClick = null;
            _click = null;
            _clickPoint = null;
            lastDrawn = new string[0];
            nextControlName = null;
            focusedControl = null;
            origin = new Vector2(0f, 0f);
            Event.current = null;
            GUI.color = Color.white;
        }

        /// <summary>
        /// Records a control's text (empty texts show nothing); a text with a rectangle is kept with its
        /// screen rectangle, so that a click on it can reach the button under it next frame.
        /// </summary>
        internal static void Record(string text, Rect? rect)
        {
            nextControlName = null;
            if (string.IsNullOrEmpty(text)) return;
            Drawing.Add(text);
            if (rect.HasValue)
            {
                Rect r = rect.Value;
                LabelRects.Add((text, new Rect(r.x + origin.x, r.y + origin.y, r.width, r.height)));
            }
        }

        /// <summary>
        /// Whether the queued click lands on this control: by its text, or (for a control with a rectangle)
        /// by the point of the label clicked. The first control it lands on takes it.
        /// </summary>
        internal static bool TakeClick(string text, Rect? rect)
        {
            if (_click == null) return false;
            bool hit = Same(text ?? "", _click);
            if (!hit && rect.HasValue && _clickPoint.HasValue)
            {
                Rect r = rect.Value;
                Vector2 p = _clickPoint.Value;
                float x = r.x + origin.x, y = r.y + origin.y;
                hit = p.x >= x && p.x < x + r.width && p.y >= y && p.y < y + r.height;
            }
            if (hit) _click = null;
            return hit;
        }

        /// <summary>
        /// The text typed into the control named just before it (which then has the focus), else its input.
        /// </summary>
        internal static string TakeTyped(string text)
        {
            string controlName = nextControlName;
            nextControlName = null;
            if (controlName == null || !Typed.TryGetValue(controlName, out string typed)) return text;
            Typed.Remove(controlName);
            focusedControl = controlName;
            return typed;
        }

        private static bool Same(string a, string b) => a.Trim() == b.Trim();
    }
}
