// Stand-in for UnityEngine's runtime services: Time, Application (levels through the scenes the host
// registers), AsyncOperation, the yield instructions, WWW (a real HTTP GET), Debug, Screen, PlayerPrefs
// (in memory, persisted to the file the host names), SystemInfo, LayerMask and the attributes.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>
    /// The host drives these classes: Time advances only by the frame lengths passed to BeginFrame,
    /// level loads wait in EngineHost's queue, and PlayerPrefs touches disk only when File is set
    /// or Save is called.
    /// </summary>
    public static class Time
    {
        internal static float _time, _deltaTime, _unscaledDeltaTime, _realtime, _fixedTime, _levelLoadTime;
        internal static bool _inFixed;
        static int _frameCount;
        public static float timeScale = 1f;
        public static float fixedDeltaTime = 0.02f;
        public static float maximumDeltaTime = 0.3333333f;
        public static float time { get { return _inFixed ? _fixedTime : _time; } }
        public static float deltaTime { get { return _inFixed ? fixedDeltaTime : _deltaTime; } }
        public static float unscaledDeltaTime { get { return _unscaledDeltaTime; } }
        /// <summary>
        /// Advances by the frame lengths the host hands to BeginFrame, not by the wall clock as in
        /// Unity, so it stands still between calls.
        /// </summary>
        public static float realtimeSinceStartup { get { return _realtime; } }
        public static float timeSinceLevelLoad { get { return time - _levelLoadTime; } }
        public static int frameCount { get { return _frameCount; } }
        internal static void BeginFrame(float dt)
        {
            _frameCount++;
            _realtime += dt;
            _unscaledDeltaTime = dt;
            _deltaTime = Mathf.Min(dt, maximumDeltaTime) * timeScale;
            _time += _deltaTime;
        }
        internal static void Reset()
        {
            _time = _deltaTime = _unscaledDeltaTime = _realtime = _fixedTime = _levelLoadTime = 0f;
            _frameCount = 0; timeScale = 1f; fixedDeltaTime = 0.02f; _inFixed = false;
        }
    }

    public enum RuntimePlatform { Android = 11, LinuxPlayer = 13 }

    public static class Application
    {
        internal static string _loadedLevelName = "";
        public static string loadedLevelName { get { return _loadedLevelName; } }
        public static bool isLoadingLevel { get { return EngineHost._loads.Count > 0; } }
        public static bool isPlaying { get { return true; } }
        /// <summary>
        /// Always LinuxPlayer, whatever machine runs the code, unlike Unity, which reports the
        /// platform it runs on.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
        public static int targetFrameRate { get; set; }

        public static void LoadLevel(int index) { Queue(index, false)._progress = 0.9f; }
        public static void LoadLevel(string name) { LoadLevel(EngineHost.SceneIndex(name)); }
        public static AsyncOperation LoadLevelAsync(string name) { return Queue(EngineHost.SceneIndex(name), false); }
        public static void LoadLevelAdditive(int index) { Queue(index, true)._progress = 0.9f; }
        public static void LoadLevelAdditive(string name) { LoadLevelAdditive(EngineHost.SceneIndex(name)); }
        public static AsyncOperation LoadLevelAdditiveAsync(string name) { return Queue(EngineHost.SceneIndex(name), true); }
        static AsyncOperation Queue(int index, bool additive)
        {
            AsyncOperation op = new AsyncOperation { _scene = index, _additive = additive };
            if (index < 0) { op._done = true; return op; }
            EngineHost._loads.Add(op);
            return op;
        }

        /// <summary>There is no browser here: the address is printed.</summary>
        public static void OpenURL(string url) { EngineHost.Log.WriteLine("OpenURL: " + url); }
        public static void Quit()
        {
            foreach (MonoBehaviour mb in Object.FindObjectsOfType<MonoBehaviour>()) EngineHost.Call(mb, "OnApplicationQuit", null, false);
            EngineHost.QuitRequested = true;
        }
        internal static void Reset() { _loadedLevelName = ""; }
    }

    public class AsyncOperation : YieldInstruction
    {
        internal int _scene;
        internal bool _additive, _done;
        internal float _progress;
        public bool allowSceneActivation = true;
        public bool isDone { get { return _done; } }
        public float progress { get { return _progress; } }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float _seconds;
        public WaitForSeconds(float seconds) { _seconds = seconds; }
    }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    /// <summary>A real HTTP GET, finished in the background; isDone tells when.</summary>
    public class WWW
    {
        static readonly HttpClient _client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        volatile bool _done;
        public string url { get; private set; }
        public string text { get; private set; }
        public byte[] bytes { get; private set; }
        public string error { get; private set; }
        public bool isDone { get { return _done; } }
        public WWW(string url)
        {
            this.url = url;
            _client.GetAsync(url).ContinueWith(t =>
            {
                try
                {
                    HttpResponseMessage r = t.Result;
                    bytes = r.Content.ReadAsByteArrayAsync().Result;
                    text = System.Text.Encoding.UTF8.GetString(bytes);
                    if (!r.IsSuccessStatusCode) error = (int)r.StatusCode + " " + r.ReasonPhrase;
                }
                catch (Exception e) { error = (e.InnerException ?? e).Message; text = ""; bytes = new byte[0]; }
                _done = true;
            });
        }
        public static string EscapeURL(string s) { return Uri.EscapeDataString(s).Replace("%20", "+"); }
    }

    public static class Debug
    {
        public static void Log(object message) { EngineHost.Log.WriteLine(message); }
        public static void LogWarning(object message) { EngineHost.Log.WriteLine("Warning: " + message); }
        public static void LogError(object message) { EngineHost.Log.WriteLine("Error: " + message); }
        public static void LogException(Exception e) { EngineHost.Log.WriteLine("Exception: " + e); }
        /// <summary>
        /// Draws nothing; Unity shows the line in the Scene view.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration = 0f) { }
    }

    public static class SleepTimeout { public const int NeverSleep = -1; }

    public static class Screen
    {
        /// <summary>The host sets the size; a phone held upright by default.</summary>
        public static int width = 640;
        public static int height = 1136;
        public static int sleepTimeout { get; set; }
    }

    public static class SystemInfo
    {
        /// <summary>
        /// The same fixed text on every machine, where Unity gives an identifier for the device.
        /// </summary>
        public static string deviceUniqueIdentifier { get { return "host-device"; } }
    }

    /// <summary>In memory; persisted as JSON to EngineHost's PrefsFile when one is named.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, object> _values = new Dictionary<string, object>();
        static string _file;

        /// <summary>The file the values live in (null: in memory only). Setting it reads the file.</summary>
        public static string File
        {
            get { return _file; }
            set
            {
                _file = value;
                _values = new Dictionary<string, object>();
                if (_file == null || !System.IO.File.Exists(_file)) return;
                using (JsonDocument doc = JsonDocument.Parse(System.IO.File.ReadAllText(_file)))
                    foreach (JsonProperty p in doc.RootElement.EnumerateObject())
                    {
                        JsonElement v = p.Value.GetProperty("v");
                        string t = p.Value.GetProperty("t").GetString();
                        _values[p.Name] = t == "i" ? (object)v.GetInt32() : t == "f" ? (object)v.GetSingle() : v.GetString();
                    }
            }
        }

        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue) { object v; return _values.TryGetValue(key, out v) && v is int ? (int)v : defaultValue; }
        public static float GetFloat(string key) { return GetFloat(key, 0f); }
        public static float GetFloat(string key, float defaultValue) { object v; return _values.TryGetValue(key, out v) && v is float ? (float)v : defaultValue; }
        public static string GetString(string key) { return GetString(key, ""); }
        public static string GetString(string key, string defaultValue) { object v; return _values.TryGetValue(key, out v) && v is string ? (string)v : defaultValue; }
        public static void SetInt(string key, int value) { _values[key] = value; }
        public static void SetFloat(string key, float value) { _values[key] = value; }
        public static void SetString(string key, string value) { _values[key] = value ?? ""; }
        public static bool HasKey(string key) { return _values.ContainsKey(key); }
        public static void Save()
        {
            if (_file == null) return;
            var data = _values.ToDictionary(kv => kv.Key, kv => new Dictionary<string, object>
            {
                { "t", kv.Value is int ? "i" : kv.Value is float ? "f" : "s" }, { "v", kv.Value }
            });
            System.IO.File.WriteAllText(_file, JsonSerializer.Serialize(data));
        }
    }

    public struct LayerMask
    {
        public static int NameToLayer(string name) { return Array.IndexOf(EngineHost.LayerNames, name); }
    }

    [AttributeUsage(AttributeTargets.All)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.All)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.All)] public sealed class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    /// <summary>
    /// The arguments are dropped, while Unity's versions keep them, for instance as the min and max
    /// fields of RangeAttribute.
    /// </summary>
    [AttributeUsage(AttributeTargets.All)] public sealed class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
    [AttributeUsage(AttributeTargets.All)] public sealed class ContextMenu : Attribute { public ContextMenu(string name) { } }
    [AttributeUsage(AttributeTargets.All)] public sealed class ExecuteInEditMode : Attribute { }
    [AttributeUsage(AttributeTargets.All)] public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menu) { } }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public RequireComponent(Type t) { }
    }
}
