// Stand-in for UnityEngine's runtime statics: Time (simulated frames), Debug (standard output), Application, Screen, Input (fed by the host).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Time
    {
        public static float timeScale { get; set; } = 1f;
        public static float unscaledDeltaTime { get { return EngineHost.FrameLength; } }
        public static float deltaTime { get { return EngineHost.FrameLength * timeScale; } }
        public static float time { get; internal set; }
        public static float unscaledTime { get; internal set; }
        public static int frameCount { get; internal set; }
    }

    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static class Debug
    {
        public static void Log(object message) { Write(message, LogType.Log); }
        /// <summary>
        /// The context object is ignored here; in Unity it links the message to that object.
        /// </summary>
        public static void Log(object message, Object context) { Write(message, LogType.Log); }
        public static void LogWarning(object message) { Write(message, LogType.Warning); }
        public static void LogWarning(object message, Object context) { Write(message, LogType.Warning); }
        public static void LogError(object message) { Write(message, LogType.Error); }
        public static void LogError(object message, Object context) { Write(message, LogType.Error); }

        public static void LogException(Exception exception)
        {
            EngineHost.Exceptions.Add(exception);
            Write(exception.ToString(), LogType.Exception);
        }

        private static void Write(object message, LogType type)
        {
            // A null message adds nothing after the prefix, so Log(null) prints an empty line,
            // where Unity prints Null.
            string text = (type == LogType.Log ? "" : type + ": ") + message;
            Console.Out.WriteLine(text);
        }
    }

    public static class Application
    {
        /// <summary>
        /// A relative folder name here; Unity gives an absolute path chosen per platform.
        /// </summary>
        public static string persistentDataPath { get; set; } = "save";
        public static string version { get; set; } = "1.0";
        public static int targetFrameRate { get; set; } = -1;
        public static bool isPlaying { get; internal set; } = true;

        public static void Quit()
        {
            EngineHost.Quit();
        }

        public static void OpenURL(string url)
        {
            Console.Out.WriteLine("OpenURL: " + url);
        }
    }

    public static class Screen
    {
        public static int width { get; set; } = 1080;
        public static int height { get; set; } = 1920;
        public static bool fullScreen { get; set; } = true;
    }

    public enum KeyCode { None = 0, Escape = 27, Space = 32, UpArrow = 273, DownArrow = 274, Mouse0 = 323 }

    // Input as the host feeds it: keys pressed this frame, the mouse position and button.
    public static class Input
    {
        internal static readonly HashSet<KeyCode> Held = new HashSet<KeyCode>();
        internal static readonly HashSet<KeyCode> Down = new HashSet<KeyCode>();
        internal static readonly HashSet<KeyCode> Up = new HashSet<KeyCode>();

        /// <summary>
        /// Settable here so the host can feed it; in Unity it is read-only.
        /// </summary>
        public static Vector3 mousePosition { get; set; }

        public static bool GetKey(KeyCode key) { return Held.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return Down.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return Up.Contains(key); }
        public static bool GetMouseButtonUp(int button) { return Up.Contains(KeyCode.Mouse0 + button); }

        // A key (or mouse button) pressed for the next frame and released on the frame after.
        public static void Press(KeyCode key)
        {
            Held.Add(key);
            Down.Add(key);
            EngineHost.AfterNextFrame(() =>
            {
                Held.Remove(key);
                Down.Remove(key);
                Up.Add(key);
                EngineHost.AfterNextFrame(() => Up.Remove(key));
            });
        }
    }

    public class Camera : Behaviour
    {
        private const float PixelsPerUnit = 100f;

        public static Camera main
        {
            get
            {
                foreach (Object o in EngineHost.FindObjects(typeof(Camera), false))
                    if (((Camera)o).CompareTag("MainCamera")) return (Camera)o;
                return null;
            }
        }

        // A plain projection: one world unit is a hundred pixels around the screen's centre, depth is the distance along z.
        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            // Ignores the camera's rotation, projection mode and field of view, which Unity's
            // conversion takes into account.
            return new Vector3((p.x - c.x) * PixelsPerUnit + Screen.width / 2f, (p.y - c.y) * PixelsPerUnit + Screen.height / 2f, p.z - c.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 s)
        {
            Vector3 c = transform.position;
            return new Vector3((s.x - Screen.width / 2f) / PixelsPerUnit + c.x, (s.y - Screen.height / 2f) / PixelsPerUnit + c.y, s.z + c.z);
        }
    }
}
