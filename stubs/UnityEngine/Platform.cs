// Stand-in for the Unity engine's platform side: Input (fed by the host), Application, PlayerPrefs in a
// file, ScreenCapture (writes the scene as text) and the Android bridge (calls are printed).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public enum KeyCode { Space, Escape, Return }
    public enum RuntimePlatform { LinuxPlayer, Android }
    public enum SystemLanguage { English, Chinese, ChineseSimplified, ChineseTraditional }
    public enum NetworkReachability { NotReachable, ReachableViaLocalAreaNetwork }

    public static class Input
    {
        static HashSet<KeyCode> pending = new HashSet<KeyCode>(), keys = new HashSet<KeyCode>();
        static bool held, wasHeld, down, up;
        public static Vector3 mousePosition;

        /// <summary>Host: the key is down for the next frame.</summary>
        public static void PressKey(KeyCode key) => pending.Add(key);
        /// <summary>Host: the mouse button (a finger) is held from the next frame on, or released.</summary>
        public static void SetMouse(bool pressed) => held = pressed;

        public static bool GetKeyDown(KeyCode key) => keys.Contains(key);
        /// <summary>
        /// Only the left button (0) registers, and any other button gives false, whereas Unity
        /// reports each button's own state.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => button == 0 && down;
        public static bool GetMouseButtonUp(int button) => button == 0 && up;
        public static int touchCount => held ? 1 : 0;
        public static bool anyKey => held || keys.Count > 0;

        internal static void NextFrame()
        {
            keys = pending;
            pending = new HashSet<KeyCode>();
            down = held && !wasHeld;
            up = !held && wasHeld;
            wasHeld = held;
        }

        internal static void Reset()
        {
            pending.Clear(); keys.Clear();
            held = wasHeld = down = up = false;
            mousePosition = Vector3.zero;
        }
    }

    public static class Application
    {
        public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;
        public static SystemLanguage systemLanguage = SystemLanguage.English;
        public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static void OpenURL(string url) => Console.WriteLine("open url: " + url);
    }

    public static class PlayerPrefs
    {
        static string file;
        static Dictionary<string, string> values = new Dictionary<string, string>();

        /// <summary>Host: the file the preferences are kept in; setting it reads the file if it exists.</summary>
        public static string path
        {
            get => file;
            set
            {
                file = value;
                values = File.Exists(file) ? File.ReadAllLines(file).Select(l => l.Split('\t', 2)).ToDictionary(p => p[0], p => p[1]) : new Dictionary<string, string>();
            }
        }

        public static string GetString(string key, string defaultValue = "") => values.TryGetValue(key, out var v) ? v : defaultValue;
        public static int GetInt(string key, int defaultValue = 0) => values.TryGetValue(key, out var v) && int.TryParse(v, out var i) ? i : defaultValue;
        public static void SetInt(string key, int value) => SetString(key, value.ToString());

        public static void SetString(string key, string value)
        {
            values[key] = value;
            // Each set rewrites the whole file at once, whereas Unity keeps changes in memory
            // until Save or quitting.
            if (file != null) File.WriteAllLines(file, values.Select(p => p.Key + "\t" + p.Value));
        }
    }

    public static class ScreenCapture
    {
        public static void CaptureScreenshot(string filename, int superSize)
        {
            // The capture is the scene's text listing rather than an image, and superSize is
            // ignored.
            File.WriteAllText(filename, EngineLoop.Picture());
            Debug.Log("screenshot: " + filename);
        }
    }

    public class AndroidJavaObject : IDisposable
    {
        public void Call(string methodName, params object[] args) => Console.WriteLine("native: " + methodName + "(" + string.Join(", ", args) + ")");
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) { }
        /// <summary>
        /// Any field name gives a new default T, whereas Unity reads the named Java static field.
        /// </summary>
        public T GetStatic<T>(string fieldName) where T : new() => new T();
    }
}
