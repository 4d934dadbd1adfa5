// Stand-in for Unity's runtime services: Debug (to the console), Application, Screen, SystemInfo, Input (keys the start
// program presses for one frame), Resources (a path registry the start program fills; art nobody registered comes back as a
// blank placeholder), PlayerPrefs (a file in Application.persistentDataPath), and the components that only hold state
// (Camera, Animator, ParticleSystem, AudioSource, SpriteRenderer) since nothing is drawn or heard.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    public static class Debug
    {
        /// <summary>Where log lines go; the start program prints them, tests may collect them.</summary>
        public static Action<string> Sink = Console.WriteLine;
        public static void Log(object message) { Sink(message?.ToString()); }
        public static void LogWarning(object message) { Sink("Warning: " + message); }
        public static void LogError(object message) { Sink("Error: " + message); }
        public static void LogException(Exception e) { Sink("Exception: " + e); }
        public static void Assert(bool condition, object message) { if (!condition) LogError("Assertion failed: " + message); }
    }

    public static class Application
    {
        public static string identifier = "com.example.mergetowerdefense";
        /// <summary>Raised by Quit; the start program ends its loop.</summary>
        public static event Action Quitting;

        public static string persistentDataPath
        {
            get
            {
                string dir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
                if (string.IsNullOrEmpty(dir))
                    dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "MergeTowerDefense");
                Directory.CreateDirectory(dir);
                return dir;
            }
        }

        /// <summary>
        /// Only writes a log line and opens nothing, unlike Unity, which opens the URL in the
        /// system's browser or handler.
        /// </summary>
        public static void OpenURL(string url) { Debug.Log("[Application] OpenURL " + url); }
        /// <summary>
        /// Only logs and raises Quitting, unlike Unity, which ends the application.
        /// </summary>
        public static void Quit() { Debug.Log("[Application] Quit"); Quitting?.Invoke(); }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class Screen
    {
        public static int width = 1080;
        public static int height = 1920;
        public static int sleepTimeout = SleepTimeout.SystemSetting;
        public static void SetResolution(int w, int h, bool fullscreen) { width = w; height = h; }
    }

    public static class SystemInfo
    {
        /// <summary>
        /// Returns a random GUID kept in a file of the data folder, so a new folder gives a new id,
        /// unlike Unity, which derives the id from the device.
        /// </summary>
        public static string deviceUniqueIdentifier
        {
            get
            {
                // One id per data folder, as one device keeps one id.
                string file = Path.Combine(Application.persistentDataPath, "device-id");
                if (!File.Exists(file)) File.WriteAllText(file, Guid.NewGuid().ToString("N"));
                return File.ReadAllText(file);
            }
        }
    }

    public enum KeyCode { Escape }

    public static class Input
    {
        static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>();
        static int pressedFrame = -1;
        public static bool multiTouchEnabled = true;

        /// <summary>Presses a key for the next frame (the start program's `key` command).</summary>
        public static void PressKey(KeyCode key)
        {
            pressed.Add(key);
            pressedFrame = Time.frameCount + 1;
        }

        public static bool GetKeyDown(KeyCode key) { return Time.frameCount == pressedFrame && pressed.Contains(key); }
        internal static void Reset() { pressed.Clear(); pressedFrame = -1; }
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
        internal static bool buildingAsset;

        /// <summary>Builds a prefab (its objects get no messages) and registers it under the path.</summary>
        public static GameObject Register(string path, Func<GameObject> build)
        {
            bool was = buildingAsset;
            buildingAsset = true;
            try
            {
                GameObject go = build();
                assets[path] = go;
                return go;
            }
            finally
            {
                buildingAsset = was;
            }
        }

        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
        public static Object Load(string path, Type type)
        {
            if (assets.TryGetValue(path, out Object asset))
            {
                if (type.IsInstanceOfType(asset)) return asset;
                if (asset is GameObject go && typeof(Component).IsAssignableFrom(type)) return go.GetComponent(type);
                return null;
            }
            string name = path.Substring(path.LastIndexOf('/') + 1);
            // An unregistered path still gives a blank named Sprite or AudioClip here, unlike
            // Unity, which returns null when nothing is at the path.
            if (type == typeof(Sprite)) return new Sprite { name = name };
            if (type == typeof(AudioClip)) return new AudioClip { name = name };
            Debug.LogWarning("Resources.Load: nothing at " + path);
            return null;
        }

        public static Object[] LoadAll(string path)
        {
            string prefix = path.TrimEnd('/') + "/";
            return assets.Where(a => a.Key.StartsWith(prefix)).OrderBy(a => a.Key, StringComparer.Ordinal).Select(a => a.Value).ToArray();
        }
        public static T[] LoadAll<T>(string path) where T : Object { return LoadAll(path).OfType<T>().ToArray(); }

        /// <summary>Every live scene object of the type, inactive ones too.</summary>
        public static T[] FindObjectsOfTypeAll<T>() where T : Object
        {
            return GameObject.All.ToList().SelectMany(g => g.components.OfType<T>().Concat(new[] { g as T }.Where(x => x != null))).ToArray();
        }

        /// <summary>
        /// Completes at once and unloads nothing, unlike Unity, which frees unused assets over
        /// later frames.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() { var op = new AsyncOperation(); op.Complete(); return op; }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, JsonElement> values;
        static string loadedFrom;

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "playerprefs.json"); } }

        static Dictionary<string, JsonElement> Values
        {
            get
            {
                if (values == null || loadedFrom != FilePath) Reload();
                return values;
            }
        }

        /// <summary>Reads the prefs file of the current data folder again.</summary>
        public static void Reload()
        {
            loadedFrom = FilePath;
            values = File.Exists(loadedFrom)
                ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(loadedFrom))
                : new Dictionary<string, JsonElement>();
        }

        static void Set(string key, object value) { Values[key] = JsonSerializer.SerializeToElement(value); }

        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetFloat(string key, float value) { Set(key, value); }
        public static void SetString(string key, string value) { Set(key, value); }
        public static int GetInt(string key, int defaultValue = 0)
        {
            return Values.TryGetValue(key, out JsonElement e) && e.ValueKind == JsonValueKind.Number && e.TryGetInt32(out int v) ? v : defaultValue;
        }
        public static float GetFloat(string key, float defaultValue = 0f)
        {
            return Values.TryGetValue(key, out JsonElement e) && e.ValueKind == JsonValueKind.Number ? e.GetSingle() : defaultValue;
        }
        public static string GetString(string key, string defaultValue = "")
        {
            return Values.TryGetValue(key, out JsonElement e) && e.ValueKind == JsonValueKind.String ? e.GetString() : defaultValue;
        }
        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static void DeleteAll() { Values.Clear(); }
        /// <summary>
        /// Prefs reach the file only through this call, unlike Unity, which also writes them when
        /// the application quits.
        /// </summary>
        public static void Save()
        {
            if (values == null) return;
            File.WriteAllText(loadedFrom, JsonSerializer.Serialize(values));
        }
    }

    public class Sprite : Object
    {
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool mute;
        public bool loop;
        /// <summary>The clips played one-shot, newest last (nothing is heard).</summary>
        public readonly List<AudioClip> played = new List<AudioClip>();
        public void Play() { }
        public void PlayOneShot(AudioClip c) { if (!mute) played.Add(c); }
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;
        public static Camera main
        {
            get { return GameObject.All.Where(g => g.tag == "MainCamera" && g.activeInHierarchy).Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null); }
        }
        /// <summary>
        /// Returns the point unchanged, unlike Unity, which maps screen pixels through the camera's
        /// projection.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 p) { return p; }
    }

    public class Animator : Behaviour
    {
        /// <summary>The triggers and flags set, for anyone who wants to know (nothing is animated).</summary>
        public readonly List<string> triggers = new List<string>();
        readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        public void SetTrigger(string name) { triggers.Add(name); }
        public void SetBool(string name, bool value) { parameters[name] = value; }
        public void Play(string state) { triggers.Add(state); }
    }

    public class ParticleSystem : Component
    {
        /// <summary>
        /// Gives a fresh struct on each read, so setting gravityModifier on it changes nothing,
        /// unlike Unity, where module setters apply to the system.
        /// </summary>
        public MainModule main { get { return new MainModule(); } }
        public void Play() { }
        public void Stop() { }

        public struct MainModule
        {
            public float gravityModifier;
        }
    }
}
