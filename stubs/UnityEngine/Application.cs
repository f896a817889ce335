// Stand-in for the Unity engine: Application, the platform and language enums, and SystemInfo.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        static string persistentPath, cachePath;

        /// <summary>Scene names by build index, for LoadLevel(int); set by the host.</summary>
        public static string[] sceneNames = new string[0];

        /// <summary>Set by Quit: the host ends its loop when it sees it.</summary>
        public static bool quitRequested;

        /// <summary>
        /// Settable here, and Android until the host sets it; Unity's platform is read-only and
        /// reports the device the player runs on.
        /// </summary>
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.Android;

        /// <summary>
        /// Settable here, and Korean until the host sets it; Unity's is read-only and comes from
        /// the device's language setting.
        /// </summary>
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.Korean;

        public static bool isEditor { get { return false; } }

        public static int targetFrameRate { get; set; } = -1;

        public static bool runInBackground { get; set; }

        /// <summary>The folder set here, else UNITY_PERSISTENT_DATA_PATH, else "persistent" under the working directory.</summary>
        public static string persistentDataPath
        {
            get
            {
                string path = persistentPath ?? Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(path)) path = Path.Combine(Directory.GetCurrentDirectory(), "persistent");
                Directory.CreateDirectory(path);
                return path;
            }
            set { persistentPath = value; }
        }

        /// <summary>The folder set here, else UNITY_TEMPORARY_CACHE_PATH, else a "cache" folder beside persistentDataPath
        /// ("NAME-cache" when that folder is not called "persistent").</summary>
        public static string temporaryCachePath
        {
            get
            {
                string path = cachePath ?? Environment.GetEnvironmentVariable("UNITY_TEMPORARY_CACHE_PATH");
                if (string.IsNullOrEmpty(path))
                {
                    string persistent = Path.GetFullPath(persistentDataPath).TrimEnd(Path.DirectorySeparatorChar);
                    string name = Path.GetFileName(persistent);
                    path = Path.Combine(Path.GetDirectoryName(persistent) ?? persistent, name == "persistent" ? "cache" : name + "-cache");
                }
                Directory.CreateDirectory(path);
                return path;
            }
            set { cachePath = value; }
        }

        public static string loadedLevelName { get { return EngineHost.loadedLevelName; } }

        public static int loadedLevel { get { return Array.IndexOf(sceneNames, EngineHost.loadedLevelName); } }

        /// <summary>
        /// Only logs the address; Unity opens it in the browser or matching app.
        /// </summary>
        public static void OpenURL(string url) { Debug.Log("Application.OpenURL: " + url); }

        public static void Quit()
        {
            Debug.Log("Application.Quit");
            quitRequested = true;
        }

        static string SceneName(int index) { return index >= 0 && index < sceneNames.Length ? sceneNames[index] : index.ToString(); }

        public static void LoadLevel(string name) { EngineHost.LoadScene(name, false); }

        public static void LoadLevel(int index) { EngineHost.LoadScene(SceneName(index), false); }

        /// <summary>
        /// Loads the same way as LoadLevel, at the end of the frame, with progress going straight
        /// to 1; Unity loads in the background over several frames.
        /// </summary>
        public static AsyncOperation LoadLevelAsync(string name) { return EngineHost.LoadScene(name, false); }

        public static AsyncOperation LoadLevelAsync(int index) { return EngineHost.LoadScene(SceneName(index), false); }

        public static void LoadLevelAdditive(string name) { EngineHost.LoadScene(name, true); }

        public static void LoadLevelAdditive(int index) { EngineHost.LoadScene(SceneName(index), true); }

        public static AsyncOperation LoadLevelAdditiveAsync(string name) { return EngineHost.LoadScene(name, true); }

        public static AsyncOperation LoadLevelAdditiveAsync(int index) { return EngineHost.LoadScene(SceneName(index), true); }
    }

    public enum RuntimePlatform
    {
        OSXEditor = 0,
        OSXPlayer = 1,
        WindowsPlayer = 2,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13,
        WP8Player = 21
    }

    public enum SystemLanguage
    {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian,
        Faroese, Finnish, French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian, Japanese, Korean,
        Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian,
        Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown
    }

    public static class SystemInfo
    {
        /// <summary>A GUID made on first use and kept in "device-id.txt" under Application.persistentDataPath.</summary>
        public static string deviceUniqueIdentifier
        {
            get
            {
                string file = Path.Combine(Application.persistentDataPath, "device-id.txt");
                if (File.Exists(file))
                {
                    string id = File.ReadAllText(file).Trim();
                    if (id.Length > 0) return id;
                }
                string made = Guid.NewGuid().ToString("N");
                File.WriteAllText(file, made);
                return made;
            }
        }
    }
}
