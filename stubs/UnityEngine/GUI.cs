// Stand-in for the Unity engine's immediate-mode GUI (GUI, GUILayout, GUIStyle, GUISkin): records each frame's controls and answers host clicks.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
    public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }
    public enum ScaleMode { StretchToFill, ScaleAndCrop, ScaleToFit }

    public class GUIStyleState
    {
        public Color textColor { get; set; }
        public Texture2D background { get; set; }
    }

    public class GUIStyle
    {
        public static readonly GUIStyle none = new GUIStyle { name = "none" };
        public string name { get; set; }
        public GUIStyleState normal { get; set; }
        public TextAnchor alignment { get; set; }
        public FontStyle fontStyle { get; set; }
        public int fontSize { get; set; }
        public float fixedWidth { get; set; }
        public float fixedHeight { get; set; }

        public GUIStyle() { name = ""; normal = new GUIStyleState(); }
        public GUIStyle(GUIStyle other)
        {
            name = other.name; alignment = other.alignment; fontStyle = other.fontStyle; fontSize = other.fontSize;
            fixedWidth = other.fixedWidth; fixedHeight = other.fixedHeight;
            normal = new GUIStyleState { textColor = other.normal.textColor, background = other.normal.background };
        }

        public static implicit operator GUIStyle(string name) { return GUI.skin.GetStyle(name); }
    }

    public class GUISkin : Object
    {
        static readonly string[] s_builtin = { "box", "button", "label", "toggle", "horizontalSlider", "horizontalSliderThumb", "verticalScrollbar", "verticalScrollbarThumb" };
        GUIStyle[] m_styles = new GUIStyle[s_builtin.Length];
        GUIStyle[] m_custom = new GUIStyle[0];

        public GUISkin() { for (int i = 0; i < m_styles.Length; i++) m_styles[i] = new GUIStyle { name = s_builtin[i] }; }

        public GUIStyle box { get { return m_styles[0]; } set { m_styles[0] = value; } }
        public GUIStyle button { get { return m_styles[1]; } set { m_styles[1] = value; } }
        public GUIStyle label { get { return m_styles[2]; } set { m_styles[2] = value; } }
        public GUIStyle toggle { get { return m_styles[3]; } set { m_styles[3] = value; } }
        public GUIStyle horizontalSlider { get { return m_styles[4]; } set { m_styles[4] = value; } }
        public GUIStyle horizontalSliderThumb { get { return m_styles[5]; } set { m_styles[5] = value; } }
        public GUIStyle verticalScrollbar { get { return m_styles[6]; } set { m_styles[6] = value; } }
        public GUIStyle verticalScrollbarThumb { get { return m_styles[7]; } set { m_styles[7] = value; } }
        public GUIStyle[] customStyles { get { return m_custom; } set { m_custom = value ?? new GUIStyle[0]; } }

        public GUIStyle GetStyle(string styleName)
        {
            for (int i = 0; i < s_builtin.Length; i++)
                if (string.Equals(s_builtin[i], styleName, StringComparison.OrdinalIgnoreCase)) return m_styles[i];
            foreach (GUIStyle s in m_custom)
                if (s != null && string.Equals(s.name, styleName, StringComparison.OrdinalIgnoreCase)) return s;
            Debug.LogError("Unable to find style '" + styleName + "' in skin '" + name + "'");
            return GUIStyle.none;
        }

        protected internal override Object CloneAsset()
        {
            GUISkin copy = (GUISkin)base.CloneAsset();
            copy.m_styles = Array.ConvertAll(m_styles, s => s == null ? null : new GUIStyle(s));
            copy.m_custom = Array.ConvertAll(m_custom, s => s == null ? null : new GUIStyle(s));
            return copy;
        }
    }

    public static class GUI
    {
        internal class Control
        {
            public string kind, text, style, value;
            public Rect rect;
            public bool enabled, clickable;
            public Color color;
            public Color? textColor;
            public MonoBehaviour owner;
            public int depth, occurrence;
        }

        static GUISkin s_defaultSkin;
        static GUISkin s_skin;
        static List<Control> s_frame = new List<Control>(), s_last = new List<Control>();
        static Control s_target;
        static Vector2 s_click;
        static MonoBehaviour s_owner;
        static int s_scriptStart;

        public static Color color { get; set; } = Color.white;
        public static bool enabled { get; set; } = true;
        public static int depth { get; set; }
        public static GUISkin skin
        {
            get
            {
                if (s_skin != null) return s_skin;
                if ((object)s_defaultSkin == null) s_defaultSkin = new GUISkin { name = "DefaultSkin" };
                return s_defaultSkin;
            }
            set { s_skin = value; }
        }

        internal static void BeginFrame(Vector2? click)
        {
            s_frame = new List<Control>();
            s_target = null;
            if (click == null) return;
            s_click = click.Value;
            foreach (Control c in s_last)
                if (c.clickable && c.enabled && c.rect.Contains(s_click) && (s_target == null || c.depth <= s_target.depth))
                    s_target = c;
        }

        internal static void BeginScript(MonoBehaviour owner)
        {
            s_owner = owner;
            s_scriptStart = s_frame.Count;
            s_skin = null; color = Color.white; enabled = true; depth = 0;
            GUILayout.Reset();
        }

        internal static void EndScript()
        {
            for (int i = s_scriptStart; i < s_frame.Count; i++) s_frame[i].depth = depth;
            s_owner = null;
            s_scriptStart = s_frame.Count;
        }

        internal static void EndFrame()
        {
            s_last = s_frame;
            s_frame = new List<Control>();
            s_target = null;
        }

        internal static Control Add(string kind, Rect rect, string text, GUIStyle style, GUIStyle defaultStyle)
        {
            Control c = new Control { kind = kind, rect = rect, text = text ?? "", enabled = enabled, color = color, owner = s_owner, depth = depth };
            c.clickable = kind == "Button" || kind == "Toggle" || kind == "HorizontalSlider";
            if (style != null && !string.IsNullOrEmpty(style.name) && !ReferenceEquals(style, defaultStyle)
                && !string.Equals(style.name, defaultStyle == null ? null : defaultStyle.name, StringComparison.OrdinalIgnoreCase))
                c.style = style.name;
            // A script's own unnamed style shows its text colour (the HUD's timer and trick labels).
            if (style != null && style.name == "" && style.normal.textColor != new Color(0, 0, 0, 0)) c.textColor = style.normal.textColor;
            foreach (Control o in s_frame)
                if (ReferenceEquals(o.owner, c.owner) && o.kind == c.kind && o.text == c.text) c.occurrence++;
            s_frame.Add(c);
            return c;
        }

        // True if c is the control the current click targets (and it may answer now); consumes the click.
        internal static bool Hit(Control c)
        {
            Control t = s_target;
            if (t == null || !c.enabled || !ReferenceEquals(t.owner, c.owner) || t.kind != c.kind || t.text != c.text || t.occurrence != c.occurrence)
                return false;
            s_target = null;
            return true;
        }

        public static void Box(Rect position, string text) { Box(position, text, skin.box); }
        public static void Box(Rect position, string text, GUIStyle style) { Add("Box", position, text, style, skin.box); }
        public static void Label(Rect position, string text) { Label(position, text, skin.label); }
        public static void Label(Rect position, string text, GUIStyle style) { Add("Label", position, text, style, skin.label); }
        public static bool Button(Rect position, string text) { return Button(position, text, skin.button); }
        /// <summary>
        /// This returns true in the frame the host's click is handled, with no separate press and
        /// release and no hover state. Unity's button reports a click only on a mouse release over
        /// it.
        /// </summary>
        public static bool Button(Rect position, string text, GUIStyle style) { return Hit(Add("Button", position, text, style, skin.button)); }

        public static bool Toggle(Rect position, bool value, string text)
        {
            Control c = Add("Toggle", position, text, skin.toggle, skin.toggle);
            if (Hit(c)) value = !value;
            c.value = value ? "True" : "False";
            return value;
        }

        public static float HorizontalSlider(Rect position, float value, float leftValue, float rightValue)
        {
            Control c = Add("HorizontalSlider", position, "", skin.horizontalSlider, skin.horizontalSlider);
            // Only a click moves this slider, and it sets the value straight from the click's x
            // across the width. For example, a click a quarter of the way along a 0 to 1 slider
            // gives 0.25. Unity's slider can also be dragged.
            if (Hit(c))
            {
                float v = leftValue + (s_click.x - position.x) / position.width * (rightValue - leftValue);
                value = Math.Clamp(v, Math.Min(leftValue, rightValue), Math.Max(leftValue, rightValue));
            }
            c.value = value.ToString("0.00", CultureInfo.InvariantCulture);
            return value;
        }

        public static void DrawTexture(Rect position, Texture image) { DrawTexture(position, image, ScaleMode.StretchToFill); }
        public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode)
        {
            // scaleMode is ignored and only the texture's name is recorded. Unity uses the mode to
            // fit the image into the rectangle.
            Add("DrawTexture", position, image != null ? image.name : "null", null, GUIStyle.none);
        }

        static string number(double v) { return (Math.Round(v, 1) + 0.0).ToString("0.#", CultureInfo.InvariantCulture); }

        static string rgba(Color k) { return "RGBA(" + number(k.r) + ", " + number(k.g) + ", " + number(k.b) + ", " + number(k.a) + ")"; }

        internal static List<string> Describe()
        {
            List<string> lines = new List<string>();
            foreach (Control c in s_last)
            {
                string s = c.kind == "DrawTexture" ? "DrawTexture " + c.text : c.kind + " \"" + c.text.Replace("\n", "\\n") + "\"";
                s += " (" + number(c.rect.x) + ", " + number(c.rect.y) + ", " + number(c.rect.width) + ", " + number(c.rect.height) + ")";
                if (!c.enabled) s += " disabled";
                if (c.color != Color.white) s += " color=" + rgba(c.color);
                if (c.textColor != null) s += " text=" + rgba(c.textColor.Value);
                if (c.value != null) s += " value=" + c.value;
                if (c.style != null) s += " style=" + c.style;
                lines.Add(s);
            }
            return lines;
        }

        internal static Vector2? FindControl(string text)
        {
            Control best = null;
            foreach (Control c in s_last)
            {
                if (c.text != text) continue;
                bool pref = c.clickable && c.enabled, bestPref = best != null && best.clickable && best.enabled;
                if (best == null || (pref && !bestPref) || (pref == bestPref && c.depth <= best.depth)) best = c;
            }
            if (best == null) return null;
            return new Vector2(best.rect.x + best.rect.width / 2, best.rect.y + best.rect.height / 2);
        }
    }

    public class GUILayoutOption
    {
        internal bool m_isWidth;
        internal float m_value;
    }

    public static class GUILayout
    {
        class Area
        {
            public Rect rect;
            public float y, rowX, rowHeight;
            public List<KeyValuePair<GUI.Control, float?>> row;
        }

        static List<Area> s_areas = new List<Area>();

        internal static void Reset() { s_areas.Clear(); }

        static Area Current
        {
            get
            {
                if (s_areas.Count == 0) s_areas.Add(new Area { rect = new Rect(0, 0, Screen.width, Screen.height) });
                return s_areas[s_areas.Count - 1];
            }
        }

        public static GUILayoutOption Width(float width) { return new GUILayoutOption { m_isWidth = true, m_value = width }; }
        public static GUILayoutOption Height(float height) { return new GUILayoutOption { m_value = height }; }

        public static void BeginArea(Rect screenRect) { _ = Current; s_areas.Add(new Area { rect = screenRect, y = screenRect.y }); }
        public static void EndArea() { if (s_areas.Count > 1) s_areas.RemoveAt(s_areas.Count - 1); }

        public static void BeginHorizontal()
        {
            Area a = Current;
            // A BeginHorizontal inside an open row is ignored here, so rows never nest, whereas
            // Unity nests layout groups.
            if (a.row != null) return;
            a.row = new List<KeyValuePair<GUI.Control, float?>>();
            a.rowX = 0; a.rowHeight = 0;
        }

        public static void EndHorizontal()
        {
            Area a = Current;
            if (a.row == null) return;
            float used = 0; int unsized = 0;
            foreach (var e in a.row) { if (e.Value.HasValue) used += e.Value.Value; else unsized++; }
            // Controls without a width option split the row's remaining width equally. For
            // example, one 100-wide control and two unsized ones in a 300-wide area give 100 each.
            // Unity sizes them from their content instead.
            float share = unsized > 0 ? Math.Max(0, (a.rect.width - used) / unsized) : 0;
            float x = a.rect.x;
            foreach (var e in a.row)
            {
                float w = e.Value ?? share;
                e.Key.rect = new Rect(x, e.Key.rect.y, w, e.Key.rect.height);
                x += w;
            }
            a.y += a.rowHeight;
            a.row = null;
        }

        static void Place(GUI.Control c, GUIStyle style, GUILayoutOption[] options, float defaultHeight)
        {
            float? w = null;
            // Height comes from the style's fixedHeight, a Height option or a fixed default (20
            // for labels, 30 for buttons), never from the text. Unity measures it from the style
            // and the content.
            float h = style != null && style.fixedHeight > 0 ? style.fixedHeight : defaultHeight;
            if (options != null)
                foreach (GUILayoutOption o in options) { if (o.m_isWidth) w = o.m_value; else h = o.m_value; }
            Area a = Current;
            if (a.row != null)
            {
                c.rect = new Rect(a.rect.x + a.rowX, a.y, w ?? 0, h);
                a.rowX += w ?? 0;
                a.rowHeight = Math.Max(a.rowHeight, h);
                a.row.Add(new KeyValuePair<GUI.Control, float?>(c, w));
            }
            else
            {
                c.rect = new Rect(a.rect.x, a.y, w ?? a.rect.width, h);
                a.y += h;
            }
        }

        public static void Label(string text, GUIStyle style, params GUILayoutOption[] options)
        {
            Place(GUI.Add("Label", new Rect(), text, style, GUI.skin.label), style, options, 20);
        }

        public static bool Button(string text, params GUILayoutOption[] options) { return Button(text, GUI.skin.button, options); }
        public static bool Button(string text, GUIStyle style, params GUILayoutOption[] options)
        {
            GUI.Control c = GUI.Add("Button", new Rect(), text, style, GUI.skin.button);
            Place(c, style, options, 30);
            return GUI.Hit(c);
        }
    }
}
