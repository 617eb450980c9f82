// Stand-in for Unity's engine services: Time, Screen, Application, PlayerPrefs (kept in a file),
// Resources (filled by the host with Resources.Add), SceneManager and the inspector attributes.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
    public static class Time
    {
        public static float time => (float)World.time;
        /// <summary>
        /// This is always the fixed 0.02 s step, in Update as well as in FixedUpdate. In Unity,
        /// deltaTime inside Update is the real frame time.
        /// </summary>
        public static float deltaTime => fixedDeltaTime;
        public static float fixedDeltaTime => 0.02f;
    }

    public static class Screen
    {
        /// <summary>
        /// These are settable fields fixed at 1920 by 1080. Unity's Screen.width and height are
        /// read-only and follow the actual display.
        /// </summary>
        public static int width = 1920;
        public static int height = 1080;
    }

    public enum RuntimePlatform { OSXEditor, WindowsEditor, OSXPlayer, WindowsPlayer, IPhonePlayer, Android, LinuxPlayer }
    public enum SystemLanguage { Chinese, ChineseSimplified, ChineseTraditional, English, Unknown }

    public static class Application
    {
        static string m_DataPath = Path.Combine(AppContext.BaseDirectory, "Data");
        public static string dataPath
        {
            get { Directory.CreateDirectory(Path.Combine(m_DataPath, "StreamingAssets")); return m_DataPath; }
            set { m_DataPath = value; }
        }
        static string m_Persistent = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "farm-game");
        public static string persistentDataPath
        {
            get { Directory.CreateDirectory(m_Persistent); return m_Persistent; }
            set { m_Persistent = value; PlayerPrefs.Reload(); }
        }
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.LinuxPlayer;
        public static SystemLanguage systemLanguage
        {
            get
            {
                string lang = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;
                return lang == "zh" ? SystemLanguage.Chinese : lang == "en" || lang == "iv" ? SystemLanguage.English : SystemLanguage.Unknown;
            }
        }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, string> values;
        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");

        /// <summary>Stand-in only: drops what is held in memory, so the next read loads the file again.</summary>
        internal static void Reload() { values = null; }

        static Dictionary<string, string> Values()
        {
            if (values != null) return values;
            values = new Dictionary<string, string>();
            if (File.Exists(FilePath))
                foreach (string line in File.ReadAllLines(FilePath))
                {
                    int tab = line.IndexOf('\t');
                    if (tab > 0) values[Uri.UnescapeDataString(line.Substring(0, tab))] = Uri.UnescapeDataString(line.Substring(tab + 1));
                }
            return values;
        }

        public static void Save()
        {
            var lines = new List<string>();
            foreach (var pair in Values()) lines.Add(Uri.EscapeDataString(pair.Key) + "\t" + Uri.EscapeDataString(pair.Value));
            File.WriteAllLines(FilePath, lines);
        }

        public static string GetString(string key) => GetString(key, "");
        public static string GetString(string key, string defaultValue) => Values().TryGetValue(key, out string v) ? v : defaultValue;
        /// <summary>
        /// Each set writes the whole file at once. Unity keeps changes in memory until
        /// PlayerPrefs.Save is called or the app quits.
        /// </summary>
        public static void SetString(string key, string value) { Values()[key] = value; Save(); }
        public static bool HasKey(string key) => Values().ContainsKey(key);
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

        /// <summary>Stand-in only: the host registers an asset (a prefab from StandIn.Prefab, a clip) under its path.</summary>
        public static void Add(string path, Object asset) { assets[path] = asset; }

        public static Object Load(string path) => Load(path, typeof(Object));
        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));
        public static Object Load(string path, Type type)
        {
            if (assets.TryGetValue(path, out Object a) && type.IsInstanceOfType(a)) return a;
            // An AudioClip path that was never added still gives a new blank clip named by its
            // path. Unity returns null for a missing asset.
            if (type == typeof(AudioClip)) return new AudioClip { name = path };
            return null;
        }
    }

    public class SerializeField : Attribute { }
    public class HideInInspector : Attribute { }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
    }
    public enum LoadSceneMode { Single, Additive }

    public static class SceneManager
    {
        static string active = "";
        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        /// <summary>As in Unity, the scene changes at the end of the current frame.</summary>
        public static void LoadScene(string sceneName) { World.pendingScene = sceneName; }
        public static Scene GetActiveScene() => new Scene { name = active };

        internal static void Loaded(string name)
        {
            active = name;
            sceneLoaded?.Invoke(new Scene { name = name }, LoadSceneMode.Single);
        }
        internal static void Reset() { active = ""; }
    }
}
