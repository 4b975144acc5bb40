// Stand-in for Unity's engine services (UnityEngine): Time, Input, Debug, PlayerPrefs (kept in a file
// under persistentDataPath), Application, Screen, QualitySettings, Resources (assets the host
// registers, blank placeholders for missing art), ScriptableObject, WWW of a file:// URL and
// AssetBundle.mainAsset read from the stand-in's bundle format: JSON of the asset's type and its
// public fields, {"type": "LevelData", "fields": {...}}.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        static float m_timeScale = 1f;
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static int frameCount { get; private set; }
        public static float timeScale { get { return m_timeScale; } set { m_timeScale = value; } }
        internal static void Advance(float dt)
        {
            frameCount++;
            unscaledDeltaTime = dt;
            deltaTime = dt * m_timeScale;
            time += deltaTime;
        }
        internal static void Reset() { time = 0; deltaTime = 0; unscaledDeltaTime = 0; frameCount = 0; m_timeScale = 1f; }
    }

    public static class Input
    {
        static bool down, held, up;
        public static Vector3 mousePosition { get; internal set; }
        /// <summary>
        /// Only button 0 is ever reported; other buttons always read false here, unlike Unity,
        /// which reports the right and middle buttons too.
        /// </summary>
        public static bool GetMouseButtonDown(int button) { return button == 0 && down; }
        public static bool GetMouseButton(int button) { return button == 0 && held; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && up; }
        internal static void Advance(bool nowHeld, bool wasHeld)
        {
            held = nowHeld;
            down = nowHeld && !wasHeld;
            up = !nowHeld && wasHeld;
        }
    }

    public static class Debug
    {
        static void Write(string kind, object message)
        {
            string line = kind + message;
            Player.Log.Add(line);
            if (Player.LogWriter != null) Player.LogWriter.WriteLine(line);
        }
        public static void Log(object message) { Write("", message); }
        public static void LogWarning(object message) { Write("Warning: ", message); }
        public static void LogError(object message) { Write("Error: ", message); }
        public static void LogWarningFormat(string format, params object[] args) { Write("Warning: ", string.Format(format, args)); }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, int> ints;
        static string File { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }
        static Dictionary<string, int> Ints
        {
            get
            {
                if (ints == null)
                {
                    ints = System.IO.File.Exists(File)
                        ? JsonSerializer.Deserialize<Dictionary<string, int>>(System.IO.File.ReadAllText(File))
                        : new Dictionary<string, int>();
                }
                return ints;
            }
        }
        static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            System.IO.File.WriteAllText(File, JsonSerializer.Serialize(ints));
        }
        public static int GetInt(string key, int defaultValue = 0)
        {
            int v;
            return Ints.TryGetValue(key, out v) ? v : defaultValue;
        }
        /// <summary>
        /// Writes the file on every SetInt, whereas Unity writes on PlayerPrefs.Save or on
        /// quitting.
        /// </summary>
        public static void SetInt(string key, int value) { Ints[key] = value; Save(); }
        public static void DeleteAll() { Ints.Clear(); Save(); }
        internal static void Unload() { ints = null; }
    }

    public enum SystemLanguage { Arabic, Chinese, ChineseSimplified, ChineseTraditional, Dutch, English, French, German, Japanese, Korean, Russian, Spanish, Unknown }
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        public static string persistentDataPath { get; internal set; } = Path.Combine(Path.GetTempPath(), "idlefactory");
        public static string streamingAssetsPath { get; internal set; } = "StreamingAssets";
        public static SystemLanguage systemLanguage { get; internal set; } = SystemLanguage.English;
        /// <summary>
        /// Fixed here; Unity reports the device's real network state.
        /// </summary>
        public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }
        public static int targetFrameRate { get; set; }
        public static void OpenURL(string url)
        {
            Player.OpenedUrls.Add(url);
            Debug.Log("OpenURL " + url);
        }
        /// <summary>Logged and carried out by the host, which ends the program.</summary>
        public static void Quit()
        {
            Debug.Log("Application.Quit");
            Player.QuitRequested = true;
        }
    }

    public static class Screen
    {
        public static int width { get; internal set; } = 1080;
        public static int height { get; internal set; } = 1920;
    }

    public static class QualitySettings
    {
        public static int vSyncCount { get; set; }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
        public static ScriptableObject CreateInstance(Type type) { return (ScriptableObject)Activator.CreateInstance(type); }
    }

    public static class Resources
    {
        public static Object Load(string path) { return Player.LoadAsset(path); }

        /// <summary>A registered asset of that type, else a blank placeholder for art, else null.</summary>
        public static Object Load(string path, Type type)
        {
            Object asset = Player.LoadAsset(path);
            if (asset is GameObject go && typeof(Component).IsAssignableFrom(type)) return go.GetComponent(type);
            if (asset != null && type.IsInstanceOfType(asset)) return asset;
            // Unity returns null for a missing asset. This stub instead makes a blank of these
            // four types, named after the path's last part, and registers it so later loads return
            // that same object.
            if (type == typeof(Sprite) || type == typeof(Texture) || type == typeof(AudioClip) || type == typeof(Material))
            {
                Object blank = (Object)Activator.CreateInstance(type, true);
                blank.name = path.Substring(path.LastIndexOf('/') + 1);
                Player.assets[path] = blank;
                return blank;
            }
            return null;
        }

        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

        /// <summary>Every registered asset of that type directly in the folder.</summary>
        public static T[] LoadAll<T>(string path) where T : Object
        {
            return Player.AssetPaths().Where(p => p.StartsWith(path + "/")).Select(p => Load(p, typeof(T)) as T).Where(a => a != null).ToArray();
        }
    }

    public class WWW : CustomYieldInstruction
    {
        public string url { get; private set; }
        public string error { get; private set; }
        public byte[] bytes { get; private set; }
        public string text { get { return bytes == null ? null : System.Text.Encoding.UTF8.GetString(bytes); } }
        /// <summary>
        /// The file is read in the constructor, so there is nothing to wait for, unlike Unity's
        /// WWW, which loads asynchronously.
        /// </summary>
        public override bool keepWaiting { get { return false; } }
        public AssetBundle assetBundle { get { return bytes == null ? null : new AssetBundle(text); } }

        public WWW(string url)
        {
            this.url = url;
            string path = url.StartsWith("file://") ? url.Substring("file://".Length) : url;
            try { bytes = File.ReadAllBytes(path); }
            catch (Exception e) { error = e.Message; }
        }
    }

    public class AssetBundle : Object
    {
        readonly string json;
        internal AssetBundle(string json) { this.json = json; }

        public Object mainAsset
        {
            get
            {
                using (JsonDocument doc = JsonDocument.Parse(json))
                {
                    string typeName = doc.RootElement.GetProperty("type").GetString();
                    Type type = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(typeName)).FirstOrDefault(t => t != null);
                    ScriptableObject asset = ScriptableObject.CreateInstance(type);
                    JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };
                    foreach (JsonProperty p in doc.RootElement.GetProperty("fields").EnumerateObject())
                    {
                        System.Reflection.FieldInfo f = type.GetField(p.Name);
                        f.SetValue(asset, p.Value.Deserialize(f.FieldType, options));
                    }
                    asset.name = typeName;
                    return asset;
                }
            }
        }
    }
}
