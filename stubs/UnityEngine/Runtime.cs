// Stand-in for Unity: the immediate-mode GUI (recorded, not drawn), input, screen, application, time, debug, PlayerPrefs and Resources.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
    public enum TextAnchor { MiddleLeft, MiddleCenter }

    public class GUIStyleState
    {
        public Texture2D background;
        public Color textColor = Color.black;
    }

    public class RectOffset
    {
        public int left, right, top, bottom;
    }

    [Serializable]
    public class GUIStyle
    {
        public GUIStyleState normal = new GUIStyleState(), hover = new GUIStyleState(), active = new GUIStyleState();
        public RectOffset padding = new RectOffset();
        public bool stretchWidth, stretchHeight;
        public int fontSize;
        public Font font;
        public TextAnchor alignment;

        public GUIStyle() { }
        /// <summary>
        /// Copies only the normal background and text color, the font, the size and the alignment.
        /// The hover and active states, the padding and the stretch flags keep their fresh
        /// defaults, whereas Unity's copy constructor copies every setting.
        /// </summary>
        public GUIStyle(GUIStyle other)
        {
            normal.background = other.normal.background;
            normal.textColor = other.normal.textColor;
            font = other.font;
            fontSize = other.fontSize;
            alignment = other.alignment;
        }
    }

    public class GUISkin : Object { }

    public class GUIContent
    {
        public string text = string.Empty;
        public static GUIContent none { get { return new GUIContent(); } }
    }

    public static class GUI
    {
        public static int depth;

        static void Record(string kind, Rect rect, string text)
        {
            Engine.Gui.Add(new GuiDraw { Kind = kind, Rect = rect, Depth = depth, Text = text });
        }

        static bool PointerOn(Rect rect) { return rect.Contains(new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y)); }

        public static void DrawTexture(Rect position, Texture image) { Record("texture", position, image == null ? string.Empty : image.name); }
        public static void Label(Rect position, string text, GUIStyle style) { Record("label", position, text); }
        public static void Box(Rect position, GUIContent content, GUIStyle style) { Record("box", position, content.text); }

        // true on the frame that button 0 is let go over it
        public static bool Button(Rect position, GUIContent content)
        {
            Record("button", position, content.text);
            return Input.GetMouseButtonUp(0) && PointerOn(position);
        }

        // follows the pointer while button 0 is down on it
        public static float HorizontalSlider(Rect position, float value, float leftValue, float rightValue, GUIStyle slider, GUIStyle thumb)
        {
            if (Input.GetMouseButton(0) && PointerOn(position))
                value = Mathf.Lerp(leftValue, rightValue, (Input.mousePosition.x - position.x) / position.width);
            Record("slider", position, value.ToString("0.##", CultureInfo.InvariantCulture));
            return value;
        }
    }

    public enum KeyCode { A, D, O, R, U, Z, Space, Escape, UpArrow, DownArrow, LeftArrow, RightArrow }

    public enum TouchPhase { Began, Ended }

    public struct Touch
    {
        public Vector2 position, deltaPosition;
        public TouchPhase phase;
    }

    public static class Input
    {
        internal static HashSet<KeyCode> next = new HashSet<KeyCode>();
        static HashSet<KeyCode> held = new HashSet<KeyCode>(), wasHeld = new HashSet<KeyCode>();
        internal static bool nextMouse;
        static bool mouse, wasMouse;

        public static Vector3 mousePosition { get; internal set; }
        public static Touch[] touches { get { return new Touch[0]; } }
        public static int touchCount { get { return 0; } }
        public static Touch GetTouch(int index) { return touches[index]; }

        public static bool GetKey(KeyCode key) { return held.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return held.Contains(key) && !wasHeld.Contains(key); }
        /// <summary>
        /// Only button 0 is tracked, so buttons 1 and 2 always read false, unlike Unity, which
        /// reports the right and middle buttons.
        /// </summary>
        public static bool GetMouseButton(int button) { return button == 0 && mouse; }
        public static bool GetMouseButtonDown(int button) { return button == 0 && mouse && !wasMouse; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && !mouse && wasMouse; }

        internal static void NextFrame()
        {
            wasHeld = held;
            held = next;
            next = new HashSet<KeyCode>();
            wasMouse = mouse;
            mouse = nextMouse;
            nextMouse = false;
        }

        internal static void Reset()
        {
            next.Clear(); held.Clear(); wasHeld.Clear();
            nextMouse = mouse = wasMouse = false;
            mousePosition = Vector3.zero;
        }
    }

    public enum ScreenOrientation { AutoRotation }

    public static class Screen
    {
        /// <summary>
        /// The screen is fixed at 1024 by 768 here, where Unity gives the real window size.
        /// </summary>
        public static int width { get { return 1024; } }
        public static int height { get { return 768; } }
        public static bool autorotateToLandscapeLeft, autorotateToLandscapeRight, autorotateToPortrait, autorotateToPortraitUpsideDown;
        public static ScreenOrientation orientation;
    }

    public static class Application
    {
        public static int targetFrameRate;
        public static bool isWebPlayer { get { return false; } }
        public static string loadedLevelName { get { return Engine.loadedLevel; } }
        public static void LoadLevel(string name) { Engine.LoadLevel(name); }
        public static void Quit() { Engine.QuitRequested = true; }
        /// <summary>
        /// Only stores the URL and opens nothing, unlike Unity, which passes it to the system to
        /// open.
        /// </summary>
        public static void OpenURL(string url) { Engine.OpenedUrl = url; }
    }

    public static class Time
    {
        /// <summary>
        /// A fixed sixtieth of a second every frame, not the measured frame time that Unity
        /// reports.
        /// </summary>
        public static float deltaTime { get { return 1f / 60f; } }
        public static int frameCount { get; internal set; }
        public static float time { get; internal set; }
    }

    public static class Debug
    {
        public static bool isDebugBuild { get { return Engine.DebugBuild; } }
        /// <summary>
        /// Messages go to standard error rather than to Unity's console.
        /// </summary>
        public static void Log(object message) { Console.Error.WriteLine(message); }
        public static void LogError(object message) { Console.Error.WriteLine("Error: " + message); }
        /// <summary>
        /// Draws and records nothing in this stub.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
    }

    public static class Resources
    {
        public static Object Load(string path, Type systemTypeInstance)
        {
            Object o = Engine.Resource(path);
            return systemTypeInstance.IsInstanceOfType(o) ? o : null;
        }
    }

    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();
        internal static string file;

        static T Get<T>(string key, T defaultValue)
        {
            object v;
            return values.TryGetValue(key, out v) && v is T ? (T)v : defaultValue;
        }

        public static int GetInt(string key, int defaultValue = 0) { return Get(key, defaultValue); }
        public static float GetFloat(string key, float defaultValue = 0f) { return Get(key, defaultValue); }
        public static string GetString(string key, string defaultValue = "") { return Get(key, defaultValue); }
        public static void SetInt(string key, int value) { values[key] = value; }
        public static void SetFloat(string key, float value) { values[key] = value; }
        public static void SetString(string key, string value) { values[key] = value; }
        public static void DeleteAll() { values.Clear(); }

        // one line a key: its type (i, f or s), the key and the value, tab-separated
        public static void Save()
        {
            if (file == null) return;
            List<string> lines = new List<string>();
            foreach (KeyValuePair<string, object> pair in values)
            {
                string kind = pair.Value is int ? "i" : pair.Value is float ? "f" : "s";
                lines.Add(kind + "\t" + Escape(pair.Key) + "\t" + Escape(Convert.ToString(pair.Value, CultureInfo.InvariantCulture)));
            }
            File.WriteAllLines(file, lines);
        }

        internal static void Load()
        {
            values.Clear();
            if (file == null || !File.Exists(file)) return;
            foreach (string line in File.ReadAllLines(file))
            {
                string[] parts = line.Split('\t');
                if (parts.Length != 3) continue;
                string key = Unescape(parts[1]), value = Unescape(parts[2]);
                if (parts[0] == "i") values[key] = int.Parse(value, CultureInfo.InvariantCulture);
                else if (parts[0] == "f") values[key] = float.Parse(value, CultureInfo.InvariantCulture);
                else values[key] = value;
            }
        }

        internal static void Reset() { values.Clear(); file = null; }

        static string Escape(string s) { return Uri.EscapeDataString(s); }
        static string Unescape(string s) { return Uri.UnescapeDataString(s); }
    }
}
