// Stand-in for Unity's runtime services: Time, Input and KeyCode, Debug, Application,
// PlayerPrefs (kept in a file), JsonUtility (public fields of [Serializable] classes), Cursor,
// Screen, RenderSettings and SceneManagement. The loop in Loop.cs feeds them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.Json;
using UnityEngine.Events;

namespace UnityEngine
{
    public static class Time
    {
        public static float timeScale = 1;
        public static float time { get; internal set; }
        public static float deltaTime => Loop.Step * timeScale;
        public static float unscaledDeltaTime => Loop.Step;
    }

    public enum KeyCode
    {
        None, Backspace, Tab, Return, Escape, Space, LeftShift, LeftControl, UpArrow, DownArrow, LeftArrow, RightArrow,
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        F1, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12
    }

    public static class Input
    {
        static HashSet<KeyCode> down = new HashSet<KeyCode>(), held = new HashSet<KeyCode>();
        static bool click;
        static float mouseX, mouseY;
        public static Vector3 mousePosition { get; private set; }

        internal static void Feed(IEnumerable<KeyCode> keysDown, IEnumerable<KeyCode> keysHeld, bool mouseDown, Vector3? mouse, float dx, float dy)
        {
            down = new HashSet<KeyCode>(keysDown ?? Enumerable.Empty<KeyCode>());
            held = new HashSet<KeyCode>((keysHeld ?? Enumerable.Empty<KeyCode>()).Concat(down));
            click = mouseDown;
            if (mouse.HasValue) mousePosition = mouse.Value;
            mouseX = dx; mouseY = dy;
        }

        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool anyKeyDown => down.Count > 0 || click;
        public static bool GetMouseButtonDown(int button) => button == 0 && click;

        public static float GetAxis(string axisName)
        {
            switch (axisName)
            {
                // Gives a raw -1, 0 or 1 from the W, A, S and D keys alone; Unity's default axes
                // also take the arrow keys and ease the value in and out over time.
                case "Horizontal": return (GetKey(KeyCode.D) ? 1 : 0) - (GetKey(KeyCode.A) ? 1 : 0);
                case "Vertical": return (GetKey(KeyCode.W) ? 1 : 0) - (GetKey(KeyCode.S) ? 1 : 0);
                case "Mouse X": return mouseX;
                case "Mouse Y": return mouseY;
                default: throw new ArgumentException("Input Axis " + axisName + " is not setup.");
            }
        }
    }

    public static class Debug
    {
        public static void Log(object message) => System.Console.WriteLine(message);
        /// <summary>
        /// Errors go to standard output just as Log messages do.
        /// </summary>
        public static void LogError(object message) => System.Console.WriteLine(message);
    }

    public static class Application
    {
        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
                if (string.IsNullOrEmpty(path))
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share", "game");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static void Quit() => Loop.QuitRequested = true;
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, string> values;
        static string File => Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");

        internal static void Clear() => values = null;

        static Dictionary<string, string> Values
        {
            get
            {
                if (values != null) return values;
                values = new Dictionary<string, string>();
                if (System.IO.File.Exists(File))
                    foreach (var line in System.IO.File.ReadAllLines(File))
                    {
                        int eq = line.IndexOf('=');
                        if (eq > 0) values[line.Substring(0, eq)] = line.Substring(eq + 1);
                    }
                return values;
            }
        }

        /// <summary>
        /// Each changed value rewrites the whole file at once; Unity keeps changes in memory until
        /// Save is called or the application quits.
        /// </summary>
        static void Set(string key, string value)
        {
            if (Values.TryGetValue(key, out var old) && old == value) return;
            values[key] = value;
            System.IO.File.WriteAllLines(File, values.Select(p => p.Key + "=" + p.Value));
        }

        public static int GetInt(string key) => Values.TryGetValue(key, out var v) && int.TryParse(v, out int i) ? i : 0;
        public static void SetInt(string key, int value) => Set(key, value.ToString(CultureInfo.InvariantCulture));
        public static float GetFloat(string key) =>
            Values.TryGetValue(key, out var v) && float.TryParse(v, NumberStyles.Float, CultureInfo.InvariantCulture, out float f) ? f : 0;
        public static void SetFloat(string key, float value) => Set(key, value.ToString("R", CultureInfo.InvariantCulture));
    }

    public static class JsonUtility
    {
        /// <summary>
        /// Only public instance fields not marked NonSerialized are used; Unity's JsonUtility also
        /// writes and reads private fields marked SerializeField.
        /// </summary>
        static IEnumerable<FieldInfo> Fields(Type t) =>
            t.GetFields(BindingFlags.Instance | BindingFlags.Public).Where(f => !f.IsNotSerialized);

        public static string ToJson(object obj)
        {
            using var stream = new MemoryStream();
            using (var w = new Utf8JsonWriter(stream)) Write(w, obj);
            return System.Text.Encoding.UTF8.GetString(stream.ToArray());
        }

        static void Write(Utf8JsonWriter w, object v)
        {
            switch (v)
            {
                case null: w.WriteStartArray(); w.WriteEndArray(); break;
                case bool b: w.WriteBooleanValue(b); break;
                case int i: w.WriteNumberValue(i); break;
                case float f: w.WriteNumberValue(f); break;
                case string s: w.WriteStringValue(s); break;
                case IEnumerable list:
                    w.WriteStartArray();
                    foreach (var item in list) Write(w, item);
                    w.WriteEndArray();
                    break;
                default:
                    w.WriteStartObject();
                    foreach (var f in Fields(v.GetType()))
                    {
                        w.WritePropertyName(f.Name);
                        Write(w, f.GetValue(v));
                    }
                    w.WriteEndObject();
                    break;
            }
        }

        // Builds the object without calling a constructor, then fills the fields found in the text.
        public static T FromJson<T>(string json)
        {
            using var doc = JsonDocument.Parse(json);
            return (T)Read(doc.RootElement, typeof(T));
        }

        static object Read(JsonElement e, Type t)
        {
            if (t == typeof(bool)) return e.GetBoolean();
            if (t == typeof(int)) return e.GetInt32();
            if (t == typeof(float)) return e.GetSingle();
            if (t == typeof(string)) return e.GetString();
            if (t.IsArray)
            {
                var items = e.EnumerateArray().ToList();
                var arr = Array.CreateInstance(t.GetElementType(), items.Count);
                for (int i = 0; i < items.Count; i++) arr.SetValue(Read(items[i], t.GetElementType()), i);
                return arr;
            }
            var obj = RuntimeHelpers.GetUninitializedObject(t);
            foreach (var f in Fields(t))
                if (e.TryGetProperty(f.Name, out var value)) f.SetValue(obj, Read(value, f.FieldType));
            return obj;
        }
    }

    public enum CursorLockMode { None, Locked, Confined }

    public static class Cursor
    {
        public static CursorLockMode lockState;
        public static bool visible = true;
    }

    public static class Screen
    {
        /// <summary>
        /// The size is fixed at 1920 by 1080, whatever the display; Unity reports the real window
        /// size.
        /// </summary>
        public static int width => 1920;
        public static int height => 1080;
    }

    public static class RenderSettings
    {
        public static float fogEndDistance = 300;
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; }
        public int buildIndex { get; }
        internal Scene(string name, int buildIndex) { this.name = name; this.buildIndex = buildIndex; }
    }

    public enum LoadSceneMode { Single, Additive }

    public static class SceneManager
    {
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        internal static void Clear() => sceneLoaded = null;

        internal static void Loaded(Scene scene)
        {
            if (sceneLoaded == null) return;
            foreach (var handler in sceneLoaded.GetInvocationList())
                Loop.Invoke(handler.Target, handler.Method, new object[] { scene, LoadSceneMode.Single });
        }

        public static Scene GetActiveScene() => Loop.active;
        public static void LoadScene(int sceneBuildIndex) => Loop.RequestLoad(sceneBuildIndex).progress = 0.9f;
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) => Loop.RequestLoad(sceneBuildIndex);
    }
}
