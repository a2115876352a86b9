// Stands in for the Unity engine: Input (nothing held unless the host sets it), Screen, Cursor and the immediate-mode GUI as inert.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        static readonly HashSet<int> mouseDown = new HashSet<int>(), mouseUp = new HashSet<int>();
        static readonly HashSet<KeyCode> keyDown = new HashSet<KeyCode>(), keyUp = new HashSet<KeyCode>();

        public static Vector3 mousePosition { get; set; }
        public static string inputString { get; set; } = "";

        // Host side: a press or release seen by the next Player.Step only.
        public static void SetMouseButtonDown(int button) => mouseDown.Add(button);
        public static void SetMouseButtonUp(int button) => mouseUp.Add(button);
        public static void SetKeyDown(KeyCode key) => keyDown.Add(key);
        public static void SetKeyUp(KeyCode key) => keyUp.Add(key);

        public static bool GetMouseButtonDown(int button) => mouseDown.Contains(button);
        public static bool GetMouseButtonUp(int button) => mouseUp.Contains(button);
        public static bool GetKeyDown(KeyCode key) => keyDown.Contains(key);
        public static bool GetKeyUp(KeyCode key) => keyUp.Contains(key);
        public static bool anyKeyDown => keyDown.Count > 0 || mouseDown.Count > 0;

        internal static void EndFrame()
        {
            mouseDown.Clear();
            mouseUp.Clear();
            keyDown.Clear();
            keyUp.Clear();
            inputString = "";
        }

        internal static void Reset()
        {
            EndFrame();
            mousePosition = Vector3.zero;
        }
    }

    public enum KeyCode
    {
        None = 0,
        Escape = 27,
        Space = 32,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z
    }

    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1280;
        public static int height { get; private set; } = 720;
        public static bool fullScreen { get; set; }

        /// <summary>
        /// This always returns the same two fixed entries, 1280x720 and 1920x1080, unlike Unity,
        /// which lists the resolutions the display supports.
        /// </summary>
        public static Resolution[] resolutions => new[]
        {
            new Resolution { width = 1280, height = 720 },
            new Resolution { width = 1920, height = 1080 }
        };

        /// <summary>
        /// The new width, height and fullScreen take effect at once here, unlike Unity, which
        /// applies a resolution change only when the current frame ends.
        /// </summary>
        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
            fullScreen = fullscreen;
        }

        internal static void Reset() => SetResolution(1280, 720, false);
    }

    public enum CursorMode { Auto, ForceSoftware }

    public static class Cursor
    {
        public static bool visible { get; set; } = true;
        /// <summary>
        /// The body is empty, so the cursor image never changes, unlike Unity, which shows the
        /// given texture.
        /// </summary>
        public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode) { }
    }

    public enum EventType { MouseDown = 0, MouseUp = 1, Repaint = 7, Layout = 8, Used = 12 }

    public class Event
    {
        public static Event current { get; set; } = new Event();

        public EventType type { get; set; } = EventType.Repaint;
        public Vector2 mousePosition { get; set; }
        public int clickCount { get; set; }
        public void Use() => type = EventType.Used;
    }

    public static class GUI
    {
        public static Color color { get; set; } = Color.white;
        public static GUISkin skin { get; set; }
        /// <summary>
        /// Both drawing calls do nothing here, unlike Unity, which draws the texture or text in the
        /// rectangle.
        /// </summary>
        public static void DrawTexture(Rect position, Texture image) { }
        public static void Label(Rect position, string text) { }
    }

    public class GUIContent
    {
        public GUIContent(string text) { this.text = text; }
        public string text { get; set; }
    }

    public class GUIStyle
    {
        public string name { get; set; }
        public static implicit operator GUIStyle(string str) => new GUIStyle { name = str };
        public void Draw(Rect position, GUIContent content, bool isHover, bool isActive, bool on, bool hasKeyboardFocus) { }
        public void Draw(Rect position, string text, bool isHover, bool isActive, bool on, bool hasKeyboardFocus) { }
    }

    public static class GUILayoutUtility
    {
        public static Rect GetRect(GUIContent content, GUIStyle style) => new Rect(0, 0, 0, 0);
    }
}
