// Stand-in for the Unity engine (not the engine itself): the static services the game's scripts
// call. Time and Input are fed by the player (UnityPlayer.Player); GL, Graphics and Gizmos draw
// nothing; Debug prints.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; internal set; }
        /// <summary>
        /// Fixed at one 60th of a second here, however long the frame took, whereas Unity gives the
        /// measured length of the last frame.
        /// </summary>
        public static float deltaTime { get { return 1f / 60f; } }
        public static float fixedDeltaTime { get { return 0.02f; } }
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        RightShift = 303, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt,
        Mouse0 = 323, Mouse1, Mouse2, Mouse3, Mouse4, Mouse5, Mouse6
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
        static readonly List<KeyValuePair<KeyCode, int>> queued = new List<KeyValuePair<KeyCode, int>>();
        static readonly List<KeyCode> releaseNext = new List<KeyCode>();

        public static Vector3 mousePosition { get; internal set; }

        public static bool GetKey(KeyCode key) { return held.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return up.Contains(key); }
        public static bool GetMouseButton(int button) { return GetKey(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonDown(int button) { return GetKeyDown(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonUp(int button) { return GetKeyUp(KeyCode.Mouse0 + button); }

        /// <summary>The scroll wheel ("Mouse ScrollWheel") moves for one frame by the player's `scroll N` line; no other axis moves.</summary>
        public static float GetAxis(string axisName) { return axisName == "Mouse ScrollWheel" ? wheel : 0f; }

        static float wheel, wheelNext;
        internal static void Scroll(float value) { wheelNext = value; }

        /// <summary>action: 0 press, 1 release, 2 press now and release on the next frame.</summary>
        internal static void Queue(KeyCode key, int action) { queued.Add(new KeyValuePair<KeyCode, int>(key, action)); }

        internal static void BeginFrame()
        {
            down.Clear();
            up.Clear();
            wheel = wheelNext;
            wheelNext = 0f;
            foreach (KeyCode k in releaseNext)
                if (held.Remove(k)) up.Add(k);
            releaseNext.Clear();
            foreach (var e in queued)
            {
                if (e.Value == 1) { if (held.Remove(e.Key)) up.Add(e.Key); continue; }
                if (held.Add(e.Key)) down.Add(e.Key);
                if (e.Value == 2) releaseNext.Add(e.Key);
            }
            queued.Clear();
        }
    }

    public static class Debug
    {
        public static void Log(object message) { UnityPlayer.Player.Print("log: " + message); }
        public static void LogError(object message) { UnityPlayer.Player.Print("error: " + message); }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration = 0f) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
    }

    public enum RuntimePlatform { OSXPlayer = 1, WindowsPlayer = 2, LinuxPlayer = 13 }

    public static class Application
    {
        /// <summary>
        /// The directory the program runs from, whereas a Unity player gives its data folder.
        /// </summary>
        public static string dataPath { get { return AppContext.BaseDirectory.TrimEnd('/', '\\'); } }
        public static bool isEditor { get { return false; } }
        /// <summary>
        /// Always Linux here, and isEditor always false, whatever machine runs it; Unity reports
        /// the real ones.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
        public static void OpenURL(string url) { UnityPlayer.Player.Print("url: " + url); }
        public static void Quit() { UnityPlayer.Player.quitRequested = true; }
    }

    /// <summary>Buttons are pressed by the player's `gui LABEL` line; labels print when they change.</summary>
    public static class GUILayout
    {
        public static bool Button(string text) { return UnityPlayer.Player.GuiButton(text); }
        public static void Label(string text) { UnityPlayer.Player.GuiLabel(text); }
    }

    public class GUIUtility
    {
        /// <summary>
        /// Internal and a plain stored value here, not the system clipboard; in Unity it is public
        /// and reads and writes the clipboard.
        /// </summary>
        internal static string systemCopyBuffer { get; set; }
    }

    public static class GL
    {
        public const int QUADS = 7;
        public static void Begin(int mode) { }
        public static void End() { }
        public static void Color(Color c) { }
        public static void TexCoord2(float x, float y) { }
        public static void Vertex3(float x, float y, float z) { }
    }

    public static class Graphics
    {
        public static void DrawMeshNow(Mesh mesh, Vector3 position, Quaternion rotation) { }
    }

    public static class Gizmos
    {
        public static Color color { get; set; }
        public static void DrawLine(Vector3 from, Vector3 to) { }
    }
}
