// Stand-in for the game engine: PlayerPrefs, kept in memory and saved to the file the host names.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        // Each value keeps its type: int, float or string.
        static readonly Dictionary<string, object> store = new Dictionary<string, object>();
        internal static string path;

        class Entry
        {
            public string Key { get; set; }
            public string Type { get; set; }
            public string Value { get; set; }
        }

        internal static void Clear()
        {
            store.Clear();
            path = null;
        }

        /// Sets the file; loads it when it exists, else starts empty.
        internal static void Load(string file)
        {
            store.Clear();
            path = file;
            if (file == null || !File.Exists(file)) return;
            var entries = JsonSerializer.Deserialize<List<Entry>>(File.ReadAllText(file)) ?? new List<Entry>();
            foreach (var e in entries)
            {
                if (e.Type == "int") store[e.Key] = int.Parse(e.Value, CultureInfo.InvariantCulture);
                else if (e.Type == "float") store[e.Key] = float.Parse(e.Value, CultureInfo.InvariantCulture);
                else store[e.Key] = e.Value ?? "";
            }
        }

        public static void Save()
        {
            // With no file set, Save does nothing in this stub and values stay only in memory,
            // while Unity always writes them to its platform store.
            if (path == null) return;
            var entries = new List<Entry>();
            foreach (var kv in store)
            {
                var e = new Entry { Key = kv.Key };
                if (kv.Value is int i) { e.Type = "int"; e.Value = i.ToString(CultureInfo.InvariantCulture); }
                else if (kv.Value is float f) { e.Type = "float"; e.Value = f.ToString("R", CultureInfo.InvariantCulture); }
                else { e.Type = "string"; e.Value = (string)kv.Value; }
                entries.Add(e);
            }
            string dir = Path.GetDirectoryName(Path.GetFullPath(path));
            if (!string.IsNullOrEmpty(dir)) Directory.CreateDirectory(dir);
            File.WriteAllText(path, JsonSerializer.Serialize(entries, new JsonSerializerOptions { WriteIndented = true }));
        }

        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue)
        {
            return store.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
        }
        public static void SetInt(string key, int value) { store[key] = value; }

        public static float GetFloat(string key) { return GetFloat(key, 0f); }
        public static float GetFloat(string key, float defaultValue)
        {
            return store.TryGetValue(key, out var v) && v is float f ? f : defaultValue;
        }
        public static void SetFloat(string key, float value) { store[key] = value; }

        public static string GetString(string key) { return GetString(key, ""); }
        public static string GetString(string key, string defaultValue)
        {
            return store.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
        }
        public static void SetString(string key, string value) { store[key] = value ?? ""; }

        public static void DeleteKey(string key) { store.Remove(key); }
        public static void DeleteAll() { store.Clear(); }
    }
}
