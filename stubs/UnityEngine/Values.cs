// Stand-in for Unity's value types and static services (Vector2, Vector3, Quaternion, Color, Rect,
// Mathf, Random, Time, Input, Debug, Application, PlayerPrefs, Handheld, Resources, SceneManager):
// only the members that the game's scripts use.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static Vector2 zero => new Vector2(0, 0);
        public static float Distance(Vector2 a, Vector2 b) => MathF.Sqrt((a.x - b.x) * (a.x - b.x) + (a.y - b.y) * (a.y - b.y));
        public static Vector2 Lerp(Vector2 a, Vector2 b, float t) => (Vector2)Vector3.Lerp(a, b, t);
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
        public override string ToString() => $"({x:0.##}, {y:0.##})";
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 one => new Vector3(1, 1, 1);
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);

        public static Vector3 Lerp(Vector3 a, Vector3 b, float t)
        {
            t = Mathf.Clamp(t, 0f, 1f);
            return new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t);
        }

        public override string ToString() => $"({x:0.##}, {y:0.##}, {z:0.##})";
    }

    public struct Quaternion
    {
        public float x, y, z, w;
        public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
        public static Quaternion identity => new Quaternion(0, 0, 0, 1);

        public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
            a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
            a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
            a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
            a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);

        public static Quaternion Euler(float x, float y, float z)
        {
            Quaternion Axis(float deg, float ax, float ay, float az)
            {
                float h = deg * MathF.PI / 360, s = MathF.Sin(h);
                return new Quaternion(ax * s, ay * s, az * s, MathF.Cos(h));
            }
            return Axis(y, 0, 1, 0) * Axis(x, 1, 0, 0) * Axis(z, 0, 0, 1);
        }
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color white => new Color(1, 1, 1);
        public override string ToString() => $"RGBA({r:0.###}, {g:0.###}, {b:0.###}, {a:0.###})";
    }

    public struct Rect
    {
        public float x, y, width, height;
        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
    }

    public static class Mathf
    {
        public static int Clamp(int value, int min, int max) => Math.Min(Math.Max(value, min), max);
        public static float Clamp(float value, float min, float max) => Math.Min(Math.Max(value, min), max);
        public static float Abs(float f) => Math.Abs(f);
    }

    public static class Random
    {
        internal static System.Random _generator = new System.Random(0);
        public static int Range(int min, int max) => max <= min ? min : _generator.Next(min, max);
        public static float Range(float min, float max) => min + (float)_generator.NextDouble() * (max - min);
    }

    public static class Time
    {
        public static float deltaTime;
        public static float timeScale = 1;
        public static float time;
    }

    public enum KeyCode { None, Space, Escape }

    public static class Input
    {
        public static Vector3 mousePosition;
        public static bool GetMouseButtonDown(int button) => button == 0 && PlayerLoop._mouseDown;
        public static bool GetKeyDown(KeyCode key) => PlayerLoop._keys.Contains(key);
    }

    public static class Debug
    {
        public static void Log(object message) => PlayerLoop.Print(message?.ToString() ?? "Null");
        public static void LogError(object message) => PlayerLoop.Print("error: " + message);
    }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        public static string persistentDataPath => PlayerLoop.DataPath;
        /// <summary>
        /// Always false here, while Unity returns true when running inside the editor.
        /// </summary>
        public static bool isEditor => false;
        public static NetworkReachability internetReachability => PlayerLoop.Reachability;
        /// <summary>
        /// Only prints the address; Unity opens it in the system's browser or handler.
        /// </summary>
        public static void OpenURL(string url) => PlayerLoop.Print("open " + url);

        public static void Quit()
        {
            PlayerLoop.Print("quit");
            PlayerLoop.QuitRequested = true;
        }

        [Obsolete("Use SceneManager.LoadScene")]
        public static void LoadLevel(string name) => PlayerLoop._requestScene(name);
    }

    public static class Handheld
    {
        /// <summary>
        /// Only prints "vibrate"; Unity vibrates the device on supported handhelds.
        /// </summary>
        public static void Vibrate() => PlayerLoop.Print("vibrate");
    }

    public static class Resources
    {
        public static Object Load(string path, Type systemTypeInstance) =>
            PlayerLoop.Resources.TryGetValue(path, out var o) && systemTypeInstance.IsInstanceOfType(o) ? o : null;
    }

    /// <summary>Prefs in memory, read from the data folder at start and written there on Save.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, JsonElement> _values = new Dictionary<string, JsonElement>();
        static string _file => Path.Combine(PlayerLoop.DataPath, "playerprefs.json");

        internal static void _read() => _values = File.Exists(_file)
            ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(_file))
            : new Dictionary<string, JsonElement>();

        static void _set(string key, object value) => _values[key] = JsonSerializer.SerializeToElement(value);
        public static void SetInt(string key, int value) => _set(key, value);
        public static void SetFloat(string key, float value) => _set(key, value);
        public static void SetString(string key, string value) => _set(key, value);
        public static int GetInt(string key, int defaultValue = 0) => _values.TryGetValue(key, out var v) && v.TryGetInt32(out var i) ? i : defaultValue;

        public static float GetFloat(string key, float defaultValue = 0) =>
            _values.TryGetValue(key, out var v) && v.ValueKind == JsonValueKind.Number ? v.GetSingle() : defaultValue;

        public static string GetString(string key, string defaultValue = "") =>
            _values.TryGetValue(key, out var v) && v.ValueKind == JsonValueKind.String ? v.GetString() : defaultValue;

        public static bool HasKey(string key) => _values.ContainsKey(key);
        public static void DeleteKey(string key) => _values.Remove(key);
        public static void DeleteAll() => _values.Clear();
        /// <summary>
        /// Prefs reach the file only through Save here, while Unity also writes them to disk when
        /// the application quits.
        /// </summary>
        public static void Save() => File.WriteAllText(_file, JsonSerializer.Serialize(_values));
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(int sceneBuildIndex) => PlayerLoop._requestScene(sceneBuildIndex);
        public static void LoadScene(string sceneName) => PlayerLoop._requestScene(sceneName);
    }
}
