// Stand-in for the Unity engine's immediate-mode GUI (not the engine itself): nothing is drawn; every
// window, box, label, button and texture of a frame is recorded for the host, and a button answers
// the frame's tap point.
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace UnityEngine
{
    /// <summary>
    /// One thing drawn in a frame, in screen pixels from the top left, its markup stripped.
    /// </summary>
    public class GUIEntry
    {
        public string kind;
        public string text;
        public Rect rect;
        public bool on = true;
        public bool inWindow;
        public float rotation;
        public Color? color;
    }

    public static class GUI
    {
        public delegate void WindowFunction(int id);

        public static GUISkin skin;
        public static bool enabled = true;
        /// <summary>
        /// The frame's tap, set by the host.
        /// </summary>
        public static Vector2? tapPoint;
        public static List<GUIEntry> record = new List<GUIEntry>();
        internal static float rotation;
        private static Vector2 offset;
        private static bool inWindow;
        private static bool modalShown;
        private static bool modalBefore;

        internal static void Begin()
        {
            record.Clear();
            enabled = true;
            rotation = 0;
            modalBefore = modalShown;
            modalShown = false;
        }

        private static GUIEntry Add(string kind, Rect position, string text)
        {
            GUIEntry entry = new GUIEntry { kind = kind, text = Regex.Replace(text ?? string.Empty, "<[^>]*>", string.Empty).Trim(), inWindow = inWindow };
            entry.rect = new Rect(position.x + offset.x, position.y + offset.y, position.width, position.height);
            record.Add(entry);
            return entry;
        }

        public static void Label(Rect position, string text)
        {
            Add("label", position, text);
        }

        public static void Label(Rect position, string text, GUIStyle style)
        {
            Add("label", position, text);
        }

        public static void Box(Rect position, string text)
        {
            Add("box", position, text);
        }

        /// <summary>
        /// Records the colour of the style's background where it has one.
        /// </summary>
        public static void Box(Rect position, GUIContent content, GUIStyle style)
        {
            Texture2D background = style.normal.background;
            Add("box", position, content.text).color = background == null ? (Color?)null : background.GetPixel(0, 0);
        }

        public static void DrawTexture(Rect position, Texture2D image)
        {
            Add("texture", position, image == null ? null : image.name).rotation = rotation;
        }

        public static bool Button(Rect position, string text)
        {
            return Button(position, text, null);
        }

        /// <summary>
        /// True when enabled and the tap lies in it; while a modal window was shown, only buttons in
        /// a window answer.
        /// </summary>
        public static bool Button(Rect position, string text, GUIStyle style)
        {
            GUIEntry entry = Add("button", position, text);
            entry.on = enabled;
            return enabled && (inWindow || !modalBefore) && tapPoint.HasValue && entry.rect.Contains(tapPoint.Value);
        }

        /// <summary>
        /// Calls func at once, its controls placed relative to the window.
        /// </summary>
        public static Rect ModalWindow(int id, Rect clientRect, WindowFunction func, string text)
        {
            Add("window", clientRect, text);
            modalShown = inWindow = true;
            offset = new Vector2(clientRect.x, clientRect.y);
            func(id);
            offset = new Vector2(0, 0);
            inWindow = false;
            return clientRect;
        }
    }

    public static class GUIUtility
    {
        /// <summary>
        /// Turns the textures drawn after it; turning back by the opposite angle undoes it.
        /// </summary>
        public static void RotateAroundPivot(float angle, Vector2 pivotPoint)
        {
            GUI.rotation += angle;
        }
    }

    public class GUISkin : Object
    {
    }

    public enum TextAnchor
    {
        MiddleRight
    }

    public class GUIStyleState
    {
        public Texture2D background;
    }

    public class GUIStyle
    {
        public TextAnchor alignment;
        public GUIStyleState normal = new GUIStyleState();

        /// <summary>
        /// A style named from the skin; this stand-in has no skins, so it is a plain style.
        /// </summary>
        public static implicit operator GUIStyle(string name)
        {
            return new GUIStyle();
        }
    }

    public class GUIContent
    {
        public static GUIContent none = new GUIContent();
        public string text = string.Empty;
    }

    /// <summary>
    /// Keeps its pixels; nothing shows them.
    /// </summary>
    public class Texture2D : Object
    {
        public int width;
        public int height;
        private Color[] pixels;

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
            pixels = new Color[width * height];
        }

        public void SetPixel(int x, int y, Color color)
        {
            pixels[y * width + x] = color;
        }

        public Color GetPixel(int x, int y)
        {
            return pixels[y * width + x];
        }

        public void Apply()
        {
        }
    }
}
