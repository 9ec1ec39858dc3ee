// Stand-in for Unity's PlayerPrefs: a key/value table kept in PlayerPrefs.json under Application.persistentDataPath.
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.Json;

namespace UnityEngine {
    public static class PlayerPrefs {
        static Dictionary<string, object> data;
        static string File => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
        internal static void Forget() => data = null;

        static Dictionary<string, object> Data {
            get {
                if (data != null) return data;
                data = new Dictionary<string, object>();
                if (!System.IO.File.Exists(File)) return data;
                using var doc = JsonDocument.Parse(System.IO.File.ReadAllText(File));
                foreach (var p in doc.RootElement.EnumerateObject()) {
                    foreach (var v in p.Value.EnumerateObject())
                        data[p.Name] = v.Name == "i" ? v.Value.GetInt32() : v.Name == "f" ? v.Value.GetSingle() : (object)v.Value.GetString();
                }
                return data;
            }
        }

        public static void SetInt(string key, int value) => Data[key] = value;
        public static void SetFloat(string key, float value) => Data[key] = value;
        public static void SetString(string key, string value) => Data[key] = value ?? "";
        public static int GetInt(string key, int defaultValue = 0) => Data.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0f) => Data.TryGetValue(key, out var v) && v is float f ? f : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Data.TryGetValue(key, out var v) && v is string s ? s : defaultValue;

        public static void Save() {
            if (data == null) return;
            using var ms = new MemoryStream();
            using (var w = new Utf8JsonWriter(ms, new JsonWriterOptions { Indented = true })) {
                w.WriteStartObject();
                foreach (var kv in data) {
                    w.WriteStartObject(kv.Key);
                    if (kv.Value is int i) w.WriteNumber("i", i); else if (kv.Value is float f) w.WriteNumber("f", f); else w.WriteString("s", (string)kv.Value);
                    w.WriteEndObject();
                }
                w.WriteEndObject();
            }
            Directory.CreateDirectory(Application.persistentDataPath);
            System.IO.File.WriteAllText(File, Encoding.UTF8.GetString(ms.ToArray()));
        }
    }
}
