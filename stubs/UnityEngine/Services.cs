// Stand-in for the Unity engine (not Unity's code): time, device, input, PlayerPrefs kept in a file,
// Resources, scene loading, logging and vibration.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float timeScale { get; set; } = 1f;

        internal static void Advance(float frame)
        {
            deltaTime = frame * timeScale;
            time += deltaTime;
        }
    }

    public enum NetworkReachability
    {
        NotReachable,
        ReachableViaLocalAreaNetwork,
    }

    public enum SystemLanguage
    {
        English,
        French,
    }

    public enum KeyCode
    {
        P,
    }

    public static class Application
    {
        public static NetworkReachability internetReachability => EngineHost.Reachability;
        public static SystemLanguage systemLanguage => EngineHost.Language;
    }

    public static class Screen
    {
        public static int width => EngineHost.ScreenWidth;
        public static int height => EngineHost.ScreenHeight;
        /// <summary>
        /// A fixed value, whereas Unity reports the device's own screen density.
        /// </summary>
        public static float dpi => 320f;
    }

    public static class Input
    {
        public static bool GetKeyDown(KeyCode key) => EngineHost.keysDown.Contains(key);
    }

    public static class Debug
    {
        public static void Log(object message) => EngineHost.Output.WriteLine(message);
    }

    public static class Handheld
    {
        /// <summary>
        /// Only prints a line through Debug.Log, whereas Unity vibrates the device.
        /// </summary>
        public static void Vibrate() => Debug.Log("Device: vibrate");
    }

    /// <summary>Kept in memory and written to File on Save and when the player quits.</summary>
    public static class PlayerPrefs
    {
        private class Store
        {
            public Dictionary<string, int> Ints { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, float> Floats { get; set; } = new Dictionary<string, float>();
            public Dictionary<string, string> Strings { get; set; } = new Dictionary<string, string>();
        }

        private static Store store;
        private static string file;

        /// <summary>Not an engine API: the file the values are kept in; null keeps them in memory only.</summary>
        public static string File
        {
            get => file;
            set
            {
                file = value;
                store = null;
            }
        }

        private static Store Values
        {
            get
            {
                if (store == null)
                    store = file != null && System.IO.File.Exists(file)
                        ? JsonSerializer.Deserialize<Store>(System.IO.File.ReadAllText(file))
                        : new Store();
                return store;
            }
        }

        public static int GetInt(string key, int defaultValue = 0) => Values.Ints.TryGetValue(key, out int v) ? v : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0f) => Values.Floats.TryGetValue(key, out float v) ? v : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Values.Strings.TryGetValue(key, out string v) ? v : defaultValue;

        public static void SetInt(string key, int value)
        {
            Remove(key);
            Values.Ints[key] = value;
        }

        public static void SetFloat(string key, float value)
        {
            Remove(key);
            Values.Floats[key] = value;
        }

        public static void SetString(string key, string value)
        {
            Remove(key);
            Values.Strings[key] = value;
        }

        public static bool HasKey(string key) => Values.Ints.ContainsKey(key) || Values.Floats.ContainsKey(key) || Values.Strings.ContainsKey(key);

        public static void DeleteAll() => store = new Store();

        public static void Save()
        {
            if (file == null) return;
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(file)));
            System.IO.File.WriteAllText(file, JsonSerializer.Serialize(Values));
        }

        private static void Remove(string key)
        {
            Values.Ints.Remove(key);
            Values.Floats.Remove(key);
            Values.Strings.Remove(key);
        }
    }

    public class TextAsset : Object
    {
        public string text { get; }

        public TextAsset(string text) { this.text = text; }
    }

    public static class Resources
    {
        private static readonly string resourcesFolder = Path.Combine(System.AppContext.BaseDirectory, "Resources");

        /// <summary>A prefab that player/ registers, else a text file of src/Resources as a TextAsset.</summary>
        public static Object Load(string path)
        {
            Object prefab = EngineHost.LoadPrefab(path);
            if (prefab != null) return prefab;
            string folder = Path.GetDirectoryName(Path.Combine(resourcesFolder, path));
            string found = Directory.Exists(folder)
                ? Directory.GetFiles(folder, Path.GetFileName(path) + ".*").FirstOrDefault()
                : null;
            // The file may have any extension and the asset is named by the whole path given,
            // whereas Unity's text assets take the file's own name and come only from certain text
            // extensions.
            return found == null ? null : new TextAsset(System.IO.File.ReadAllText(found)) { name = path };
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>The scene loads at the end of the frame, as in the engine.</summary>
        public static void LoadScene(string sceneName) => EngineHost.RequestScene(sceneName);
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface IScore
    {
        long value { get; }
    }
}
