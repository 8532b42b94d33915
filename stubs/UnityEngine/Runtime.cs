// Stand-in for Unity's runtime services: Debug, Application, Input, Screen and Camera.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static class Debug
    {
        public static void Log(object message) => Write(LogType.Log, message);
        public static void LogWarning(object message) => Write(LogType.Warning, message);
        public static void LogError(object message) => Write(LogType.Error, message);
        public static void LogException(Exception e) => Write(LogType.Exception, e);

        private static void Write(LogType type, object message)
        {
            string text = type == LogType.Log ? Convert.ToString(message) : type + ": " + message;
            Console.WriteLine(text);
            Application.RaiseLog(text, type);
        }
    }

    public static class Application
    {
        public static event Func<bool> wantsToQuit;
        /// <summary>Each logged line with its type, as Unity's log callback gives it.</summary>
        public static event Action<string, string, LogType> logMessageReceived;
        public static string persistentDataPath = Path.Combine(Directory.GetCurrentDirectory(), "save");
        /// <summary>
        /// Fixed to true in this stub; Unity returns false when code runs in the Editor outside
        /// Play mode.
        /// </summary>
        public static bool isPlaying => true;
        public static bool HasQuit { get; private set; }

        /// <summary>
        /// Passes an empty stack trace for every message, while Unity fills the second argument
        /// with the stack trace of the log call.
        /// </summary>
        internal static void RaiseLog(string text, LogType type) => logMessageReceived?.Invoke(text, "", type);

        /// <summary>Asks every wantsToQuit handler, as Unity does; any false keeps the player running.</summary>
        public static void Quit()
        {
            bool quit = true;
            if (wantsToQuit != null)
                foreach (Func<bool> f in wantsToQuit.GetInvocationList()) quit &= f();
            HasQuit = quit;
        }

        internal static void Reset()
        {
            wantsToQuit = null;
            HasQuit = false;
        }
    }

    public enum KeyCode { None = 0, Space = 32, Escape = 27, Return = 13, Mouse0 = 323 }

    /// <summary>The host sets the pointer state between frames; the Down/Up flags last one frame.</summary>
    public static class Input
    {
        private static readonly HashSet<int> s_held = new HashSet<int>(), s_down = new HashSet<int>(), s_up = new HashSet<int>();

        public static void SetMouseButton(int button, bool pressed) => Set(button + 1000, pressed);
        public static void SetKey(KeyCode key, bool pressed) => Set((int)key, pressed);

        private static void Set(int code, bool pressed)
        {
            if (pressed && s_held.Add(code)) s_down.Add(code);
            if (!pressed && s_held.Remove(code)) s_up.Add(code);
        }

        public static bool GetMouseButtonDown(int b) => s_down.Contains(b + 1000);
        public static bool GetMouseButtonUp(int b) => s_up.Contains(b + 1000);
        public static bool GetKeyDown(KeyCode k) => s_down.Contains((int)k);
        public static bool GetKeyUp(KeyCode k) => s_up.Contains((int)k);

        internal static void EndFrame() { s_down.Clear(); s_up.Clear(); }
        internal static void Reset() { s_held.Clear(); EndFrame(); }
    }

    public enum ScreenOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, AutoRotation }

    /// <summary>A phone held upright whose game view is turned: the scene is laid out landscape.</summary>
    public static class Screen
    {
        public static int width = 1080;
        public static int height = 1920;
        public static ScreenOrientation orientation = ScreenOrientation.LandscapeLeft;
    }

    public partial class Camera : Behaviour
    {
        public float orthographicSize = 5;

        /// <summary>The enabled camera tagged MainCamera.</summary>
        public static Camera main
        {
            get
            {
                foreach (GameObject g in World.Objects)
                    if (g.tag == "MainCamera" && g.activeInHierarchy)
                    {
                        Camera c = g.GetComponent<Camera>();
                        if (c != null && c.enabled) return c;
                    }
                return null;
            }
        }

        public float aspect => (float)Screen.width / Screen.height;

        /// <summary>
        /// Always maps as an orthographic camera; Unity's Camera also supports perspective
        /// projection, which this stub has no setting for.
        /// </summary>
        public Vector3 WorldToViewportPoint(Vector3 p)
        {
            Vector3 local = transform.InverseTransformPoint(p);
            return new Vector3(local.x / (orthographicSize * aspect) * 0.5f + 0.5f, local.y / orthographicSize * 0.5f + 0.5f, local.z);
        }
        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 v = WorldToViewportPoint(p);
            return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
        }
        public Vector3 ScreenToWorldPoint(Vector3 s)
        {
            Vector3 local = new Vector3((s.x / Screen.width - 0.5f) * 2 * orthographicSize * aspect, (s.y / Screen.height - 0.5f) * 2 * orthographicSize, s.z);
            return transform.TransformPoint(local);
        }
    }
}
