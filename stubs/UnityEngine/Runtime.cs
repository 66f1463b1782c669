// Stand-in for Unity's runtime services: Time, Input (fed by the start), Screen, Application,
// PlayerPrefs (kept in a file), Debug (to standard output), Handheld movies and the Social
// leaderboard (both only logged: no video player, no sign-in service here).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
    public static class Time
    {
        public static float timeScale = 1f;
        public const float frameTime = 1f / 60f;
        public static float fixedDeltaTime = 0.02f;
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get { return frameTime; } }
        public static float time { get; private set; }
        public static int frameCount { get; private set; }

        internal static void BeginFrame()
        {
            frameCount++;
            // Every frame lasts exactly 1/60 second scaled by timeScale, unlike Unity, which
            // measures real elapsed time. So 60 frames make one game second at timeScale 1, and
            // game time stands still at timeScale 0.
            deltaTime = frameTime * timeScale;
            time += deltaTime;
        }
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId;
        public Vector2 position, deltaPosition;
        public float deltaTime;
        public TouchPhase phase;
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow,
        RightShift = 303, LeftShift, RightControl, LeftControl,
        Mouse0 = 323, Mouse1, Mouse2
    }

    public class Gyroscope
    {
        public float updateInterval;
    }

    public static class Input
    {
        static readonly List<Touch> touchList = new List<Touch>();
        static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
        static Vector2? finger, lastFinger;
        static float fingerTime;
        public static readonly Gyroscope gyro = new Gyroscope();

        public static Touch[] touches { get { return touchList.ToArray(); } }
        public static int touchCount { get { return touchList.Count; } }
        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
        /// <summary>
        /// This always returns 0 here, unlike Unity, which returns the named axis's input value.
        /// </summary>
        public static float GetAxis(string axis) { return 0f; }

        /// <summary>The start presses a key for the next frame.</summary>
        public static void PressKey(KeyCode key) { down.Add(key); }

        /// <summary>The start puts one finger at a screen pixel, or lifts it with null.</summary>
        public static void SetFinger(Vector2? position) { finger = position; UpdateTouches(); }

        static void UpdateTouches()
        {
            touchList.Clear();
            if (finger == null) { lastFinger = null; return; }
            Vector2 p = finger.Value;
            Vector2 delta = lastFinger == null ? Vector2.zero : p - lastFinger.Value;
            TouchPhase phase = lastFinger == null ? TouchPhase.Began : delta.magnitude > 0f ? TouchPhase.Moved : TouchPhase.Stationary;
            touchList.Add(new Touch { fingerId = 0, position = p, deltaPosition = delta, deltaTime = lastFinger == null ? 0f : Time.time - fingerTime, phase = phase });
        }

        internal static void EndFrame()
        {
            down.Clear();
            if (finger != null)
            {
                if (lastFinger == null || lastFinger.Value != finger.Value) fingerTime = Time.time;
                lastFinger = finger;
            }
            UpdateTouches();
        }
    }

    public static class Screen
    {
        public static int width = 1920, height = 1080;
        public static float dpi = 401f;
        public static bool lockCursor;

        public static void SetResolution(int w, int h, bool fullscreen, int refreshRate = 0)
        {
            width = w;
            height = h;
            Debug.Log("Screen resolution " + w + "x" + h);
        }
    }

    public static class Application
    {
        public static int targetFrameRate = -1;
        public static bool isEditor { get { return false; } }
        public static int loadedLevel { get { return 0; } }
        /// <summary>
        /// The index is ignored and a reload is requested instead, unlike Unity, which loads the
        /// scene with that index.
        /// </summary>
        public static void LoadLevel(int index) { Engine.RequestReload(); }
        /// <summary>
        /// The link is only logged, unlike Unity, which opens it in a browser.
        /// </summary>
        public static void OpenURL(string url) { Debug.Log("Open URL: " + url); }
        public static void Quit() { Debug.Log("Quit"); Quitting = true; }
        /// <summary>Set once the game has asked to quit; the start stops reading then.</summary>
        public static bool Quitting { get; private set; }
    }

    /// <summary>Kept in a text file, as on a device: PLAYERPREFS names it, else ~/.local/share/unity-standin/playerprefs.txt.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, string> values;

        public static string FilePath
        {
            get
            {
                string p = Environment.GetEnvironmentVariable("PLAYERPREFS");
                return string.IsNullOrEmpty(p) ? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share", "unity-standin", "playerprefs.txt") : p;
            }
        }

        static Dictionary<string, string> Values
        {
            get
            {
                if (values != null) return values;
                values = new Dictionary<string, string>();
                if (File.Exists(FilePath))
                    foreach (string line in File.ReadAllLines(FilePath))
                    {
                        int tab = line.IndexOf('\t');
                        if (tab > 0) values[line.Substring(0, tab)] = line.Substring(tab + 1);
                    }
                return values;
            }
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return Values.TryGetValue(key, out string v) && int.TryParse(v, NumberStyles.Integer, CultureInfo.InvariantCulture, out int i) ? i : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            // Each write goes to the file at once, unlike Unity, which keeps changes in memory
            // until PlayerPrefs.Save or quit.
            Values[key] = value.ToString(CultureInfo.InvariantCulture);
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(FilePath)));
            List<string> lines = new List<string>();
            foreach (KeyValuePair<string, string> kv in values) lines.Add(kv.Key + "\t" + kv.Value);
            File.WriteAllLines(FilePath, lines);
        }
    }

    public static class Debug
    {
        public static bool isDebugBuild { get { return false; } }
        /// <summary>Where log lines go; the start prints them as they happen.</summary>
        public static Action<string> Output = Console.WriteLine;
        public static void Log(object message) { Output("LOG " + message); }
        public static void LogError(object message) { Output("ERROR " + message); }
        public static void LogException(Exception e) { Output("EXCEPTION " + e.GetType().Name + ": " + e.Message + " " + e.StackTrace?.Split('\n')[0].Trim()); }
        /// <summary>
        /// The drawing calls have empty bodies, unlike Unity, which shows the lines in the Scene
        /// view.
        /// </summary>
        public static void DrawLine(Vector3 a, Vector3 b) { }
        public static void DrawLine(Vector3 a, Vector3 b, Color c) { }
        public static void DrawRay(Vector3 a, Vector3 d) { }
        public static void DrawRay(Vector3 a, Vector3 d, Color c) { }
    }

    public enum FullScreenMovieControlMode { Full, Minimal, CancelOnInput, Hidden }
    public enum FullScreenMovieScalingMode { None, AspectFit, AspectFill, Fill }

    /// <summary>No video player here: a movie is logged.</summary>
    public static class Handheld
    {
        public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode control, FullScreenMovieScalingMode scaling)
        {
            Debug.Log("Movie: " + path);
            return true;
        }
    }

    /// <summary>No platform leaderboard or sign-in here: a reported score is logged.</summary>
    public static class Social
    {
        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            Debug.Log("Leaderboard " + board + ": score " + score);
            if (callback != null) callback(true);
        }
    }

    public static class Gizmos
    {
        public static Color color;
        public static void DrawLine(Vector3 a, Vector3 b) { }
        public static void DrawCube(Vector3 c, Vector3 s) { }
        public static void DrawSphere(Vector3 c, float r) { }
    }
}
