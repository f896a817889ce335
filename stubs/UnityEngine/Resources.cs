// Stand-in for the Unity engine: Resources. Text assets come from the Resources folder beside the program
// (src/Resources copied to the output); a GameObject is a blank prefab; other assets are blank placeholders.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

        /// <summary>The folder that text assets are read from.</summary>
        public static string root = Path.Combine(AppContext.BaseDirectory, "Resources");

        internal static TextAsset LoadText(string basePath, string name)
        {
            foreach (string ext in new[] { ".txt", ".json", ".csv", ".bytes" })
            {
                string file = basePath + ext;
                if (File.Exists(file)) return new TextAsset(File.ReadAllBytes(file)) { name = name };
            }
            return null;
        }

        internal static void Clear() { loaded.Clear(); }

        public static Object Load(string path) { return Load(path, typeof(Object)); }

        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

        public static Object Load(string path, Type type)
        {
            string key = type.FullName + ":" + path;
            if (loaded.TryGetValue(key, out Object found) && found) return found;
            Object asset = Create(path, type);
            if (asset != null) loaded[key] = asset;
            return asset;
        }

        static Object Create(string path, Type type)
        {
            string name = path.Substring(path.LastIndexOf('/') + 1);
            if (type == typeof(TextAsset) || type == typeof(Object))
            {
                TextAsset text = LoadText(Path.Combine(root, path), name);
                if (text != null || type == typeof(TextAsset)) return text;
            }
            // When no text file matches, a GameObject or Object path gives a blank prefab and
            // other concrete types a blank placeholder, whereas Unity's Resources.Load gives null
            // for a missing asset.
            if (type == typeof(Object) || type == typeof(GameObject)) return EngineHost.BlankPrefab(path);
            if (typeof(Component).IsAssignableFrom(type))
            {
                GameObject go = (GameObject)Load(path, typeof(GameObject));
                return go.GetComponent(type) ?? (typeof(MonoBehaviour).IsAssignableFrom(type) && !type.IsAbstract ? go.AddComponent(type) : null);
            }
            if (type == typeof(Texture)) type = typeof(Texture2D);
            if (type.IsAbstract) return null;
            Object placeholder = (Object)Activator.CreateInstance(type, true);
            placeholder.name = name;
            return placeholder;
        }

        /// <summary>
        /// This is always empty here, whereas Unity's LoadAll gives every asset under the path.
        /// </summary>
        public static Object[] LoadAll(string path) { return new Object[0]; }

        public static void UnloadAsset(Object assetToUnload) { }

        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { isDone = true, progress = 1f }; }
    }

    public class TextAsset : Object
    {
        readonly byte[] data;

        public TextAsset() : this(new byte[0]) { }

        public TextAsset(byte[] data) { this.data = data; }

        public string text { get { return System.Text.Encoding.UTF8.GetString(data).TrimStart('\uFEFF'); } }

        public byte[] bytes { get { return data; } }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject { return (T)Activator.CreateInstance(typeof(T), true); }

        public static ScriptableObject CreateInstance(Type type) { return (ScriptableObject)Activator.CreateInstance(type, true); }
    }
}
