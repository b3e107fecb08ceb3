// Stand-in for the Unity engine: PlayerPrefs, kept in <persistentDataPath>/PlayerPrefs.json (written on every change).
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static readonly object gate = new object();
        static Dictionary<string, object> values;

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

        // File format: key -> [kind, value] with kind "i", "f" or "s".
        static Dictionary<string, object> Values
        {
            get
            {
                if (values != null) return values;
                values = new Dictionary<string, object>();
                if (File.Exists(FilePath))
                {
                    var obj = JObject.Parse(File.ReadAllText(FilePath));
                    foreach (var p in obj)
                    {
                        var kind = (string)p.Value[0];
                        var v = p.Value[1];
                        values[p.Key] = kind == "i" ? (object)(int)v : kind == "f" ? (object)(float)v : (string)v;
                    }
                }
                return values;
            }
        }

        static void Put(string key, object value) { lock (gate) { Values[key] = value; Save(); } }
        static T Get<T>(string key, T defaultValue)
        {
            lock (gate) { return Values.TryGetValue(key, out object v) && v is T t ? t : defaultValue; }
        }

        public static void SetInt(string key, int value) { Put(key, value); }
        public static void SetFloat(string key, float value) { Put(key, value); }
        public static void SetString(string key, string value) { Put(key, value ?? ""); }
        public static int GetInt(string key) { return Get(key, 0); }
        public static int GetInt(string key, int defaultValue) { return Get(key, defaultValue); }
        public static float GetFloat(string key) { return Get(key, 0f); }
        public static float GetFloat(string key, float defaultValue) { return Get(key, defaultValue); }
        public static string GetString(string key) { return Get(key, ""); }
        public static string GetString(string key, string defaultValue) { return Get(key, defaultValue); }
        public static bool HasKey(string key) { lock (gate) return Values.ContainsKey(key); }
        public static void DeleteKey(string key) { lock (gate) { if (Values.Remove(key)) Save(); } }
        public static void DeleteAll() { lock (gate) { Values.Clear(); Save(); } }

        public static void Save()
        {
            lock (gate)
            {
                if (values == null) return;
                var obj = new JObject();
                foreach (var kv in values)
                    obj[kv.Key] = new JArray(kv.Value is int ? "i" : kv.Value is float ? "f" : "s", JToken.FromObject(kv.Value));
                var tmp = FilePath + ".tmp";
                File.WriteAllText(tmp, obj.ToString(Formatting.Indented));
                if (File.Exists(FilePath)) File.Delete(FilePath);
                File.Move(tmp, FilePath);
            }
        }
    }
}
