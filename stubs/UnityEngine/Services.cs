// Stand-in for the Unity engine's services (UnityEngine, UnityEngine.SceneManagement): time, input, the
// application, the screen, saved prefs kept in memory, the log, resources, scene loading and the sign-in
// service (nobody signs in here). The host sets their state through EngineHost.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float timeScale = 1;
    }

    public enum KeyCode { None, Escape, Space, P, UpArrow, DownArrow }
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId;
        public Vector2 position;
        public TouchPhase phase;
    }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
        internal static readonly List<Touch> touchList = new List<Touch>();
        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        public static bool GetKeyUp(KeyCode key) => up.Contains(key);
        public static Touch[] touches => touchList.ToArray();
        /// <summary>
        /// The mouse is fixed in this stub: the position is always zero and the button checks
        /// always return false. Unity reports the real pointer and buttons.
        /// </summary>
        public static Vector3 mousePosition => Vector3.zero;
        public static bool GetMouseButtonDown(int button) => false;
        public static bool GetMouseButtonUp(int button) => false;

        internal static void EndFrame()
        {
            down.Clear();
            up.Clear();
            touchList.RemoveAll(t => t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled);
            for (int i = 0; i < touchList.Count; i++) touchList[i] = new Touch { fingerId = touchList[i].fingerId, position = touchList[i].position, phase = TouchPhase.Stationary };
        }
    }

    public enum RuntimePlatform { OSXEditor, Android, IPhonePlayer }

    public static class Application
    {
        /// <summary>The phone's platform; settable by the host.</summary>
        public static RuntimePlatform platform = RuntimePlatform.Android;
        /// <summary>
        /// This stub only prints the address, whereas Unity hands it to the system to open.
        /// </summary>
        public static void OpenURL(string url) => Console.WriteLine("[url] " + url);
        public static void Quit()
        {
            Console.WriteLine("[app] quit");
            EngineHost.quitRequested = true;
        }
        public static void LoadLevel(string name) => SceneManagement.SceneManager.LoadScene(name);
    }

    public static class Screen
    {
        /// <summary>
        /// The size is fixed at 1920 by 1080 here, whereas Unity reports the actual screen or
        /// window size.
        /// </summary>
        public static int width => 1920;
        public static int height => 1080;
    }

    public static class PlayerPrefs
    {
        internal static readonly Dictionary<string, object> values = new Dictionary<string, object>();
        public static bool HasKey(string key) => values.ContainsKey(key);
        public static int GetInt(string key, int defaultValue = 0) => values.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0) => values.TryGetValue(key, out var v) && v is float f ? f : defaultValue;
        public static string GetString(string key, string defaultValue = "") => values.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
        public static void SetInt(string key, int value) => values[key] = value;
        public static void SetFloat(string key, float value) => values[key] = value;
        public static void SetString(string key, string value) => values[key] = value;
        public static void DeleteAll() => values.Clear();
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(Convert.ToString(message, CultureInfo.InvariantCulture));
    }

    public static class Resources
    {
        /// <summary>A template the host registered under this path, or null.</summary>
        public static Object Load(string path) => EngineHost.Template(path);
    }

    public static class Social
    {
        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            Console.WriteLine("[social] report score " + score + " to " + board + ": nobody is signed in");
            callback?.Invoke(false);
        }
        public static void ShowLeaderboardUI() => Console.WriteLine("[social] leaderboard asked for");
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>The swap happens at the start of the next frame.</summary>
        public static void LoadScene(string name) => EngineHost.pendingScene = name;
    }
}
