// Stand-in for the Unity engine's PlayerPrefs: kept in memory and saved on every change to one JSON file ($FENNEFEN_PLAYERPREFS).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static Dictionary<string, object> values;
        static string path;

        /// <summary>The file: $FENNEFEN_PLAYERPREFS, else PlayerPrefs.json in the temp FenneFen folder.</summary>
        public static string FilePath => path ?? Environment.GetEnvironmentVariable("FENNEFEN_PLAYERPREFS")
            ?? Path.Combine(Path.GetTempPath(), "FenneFen", "PlayerPrefs.json");

        /// <summary>Host: drop the memory copy and re-read the file (as a restart would), re-reading the variable.</summary>
        public static void Reload()
        {
            path = null;
            path = FilePath;
            values = new Dictionary<string, object>();
            if (!File.Exists(path)) return;
            foreach (var e in JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(path)))
                values[e.Key] = e.Value.ValueKind == JsonValueKind.Number ? e.Value.GetInt32() : e.Value.GetString();
        }

        static Dictionary<string, object> Values { get { if (values == null) Reload(); return values; } }

        static void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
            File.WriteAllText(path, JsonSerializer.Serialize(values));
        }

        public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Values.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static void SetInt(string key, int value) { Values[key] = value; Save(); }
        public static void SetString(string key, string value) { Values[key] = value; Save(); }
        public static void DeleteKey(string key) { if (Values.Remove(key)) Save(); }
    }
}
