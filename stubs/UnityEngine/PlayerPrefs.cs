// Stand-in for the Unity engine: PlayerPrefs, kept as one JSON object in
// Application.persistentDataPath/PlayerPrefs.json, loaded on first use and written on every change.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static readonly object gate = new object();
        static Dictionary<string, object> values;
        static readonly JsonSerializerOptions writeOptions = new JsonSerializerOptions
        {
            WriteIndented = true,
            Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping
        };

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

        /// <summary>Drops what is held, so the next call reads the file again (for a changed folder).</summary>
        public static void Reload() { lock (gate) values = null; }

        static Dictionary<string, object> Values()
        {
            if (values != null) return values;
            values = new Dictionary<string, object>();
            string file = FilePath;
            if (!File.Exists(file)) return values;
            try
            {
                using JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file));
                foreach (JsonProperty p in doc.RootElement.EnumerateObject())
                {
                    if (p.Value.ValueKind == JsonValueKind.String) values[p.Name] = p.Value.GetString();
                    else if (p.Value.ValueKind == JsonValueKind.Number)
                        values[p.Name] = p.Value.TryGetInt32(out int i) ? i : (object)p.Value.GetSingle();
                }
            }
            catch (JsonException e) { Debug.LogWarning("PlayerPrefs: unreadable " + file + ": " + e.Message); }
            return values;
        }

        static void Write()
        {
            string file = FilePath, temp = file + ".tmp";
            File.WriteAllText(temp, JsonSerializer.Serialize(values, writeOptions));
            File.Move(temp, file, true);
        }

        static void Set(string key, object value)
        {
            lock (gate)
            {
                Values()[key] = value;
                // Each change rewrites the whole file through a temporary file moved over the old
                // one. Unity keeps changes in memory and writes them to disk only on Save or when
                // the application quits.
                Write();
            }
        }

        static object Get(string key)
        {
            lock (gate) return Values().TryGetValue(key, out object v) ? v : null;
        }

        public static void SetInt(string key, int value) { Set(key, value); }

        public static void SetFloat(string key, float value) { Set(key, value); }

        public static void SetString(string key, string value) { Set(key, value ?? ""); }

        public static int GetInt(string key) { return GetInt(key, 0); }

        public static int GetInt(string key, int defaultValue) { return Get(key) is int i ? i : defaultValue; }

        public static float GetFloat(string key) { return GetFloat(key, 0f); }

        public static float GetFloat(string key, float defaultValue)
        {
            object v = Get(key);
            return v is float f ? f : v is int i ? i : defaultValue;
        }

        public static string GetString(string key) { return GetString(key, ""); }

        public static string GetString(string key, string defaultValue) { return Get(key) is string s ? s : defaultValue; }

        public static bool HasKey(string key) { return Get(key) != null; }

        public static void DeleteKey(string key)
        {
            lock (gate)
            {
                if (Values().Remove(key)) Write();
            }
        }

        public static void DeleteAll()
        {
            lock (gate)
            {
                Values().Clear();
                Write();
            }
        }

        public static void Save()
        {
            lock (gate)
            {
                Values();
                Write();
            }
        }
    }
}
