// Stand-in for Unity's JsonUtility: serialized fields of [Serializable] classes to and from JSON, Unity's rules.
using System;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Text;
using System.Text.Json;

namespace UnityEngine {
    public static class JsonUtility {
        public static string ToJson(object obj) => ToJson(obj, false);
        public static string ToJson(object obj, bool prettyPrint) {
            if (obj == null) return "";
            using var ms = new MemoryStream();
            using (var w = new Utf8JsonWriter(ms, new JsonWriterOptions { Indented = prettyPrint })) Write(w, obj, 0);
            return Encoding.UTF8.GetString(ms.ToArray());
        }
        public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));
        public static object FromJson(string json, Type type) {
            if (string.IsNullOrEmpty(json)) return null;
            using var doc = JsonDocument.Parse(json);
            // For a type derived from Object, this gives null, or a loaded resource when the JSON
            // has a "resource" key, instead of throwing ArgumentException as Unity does for such
            // types.
            return JsonValues.Convert(doc.RootElement, type, null, true);
        }

        static void Write(Utf8JsonWriter w, object o, int depth) {
            w.WriteStartObject();
            foreach (var f in Serializer.Fields(o.GetType())) { w.WritePropertyName(f.Name); Value(w, f.GetValue(o), f.FieldType, depth); }
            w.WriteEndObject();
        }
        static void Value(Utf8JsonWriter w, object v, Type t, int depth) {
            if (typeof(Object).IsAssignableFrom(t)) { w.WriteStartObject(); w.WriteNumber("instanceID", v is Object o && o ? o.GetInstanceID() : 0); w.WriteEndObject(); }
            else if (t == typeof(string)) w.WriteStringValue((string)v ?? "");
            else if (t == typeof(bool)) w.WriteBooleanValue((bool)v);
            else if (t == typeof(float)) w.WriteNumberValue((float)v);
            else if (t == typeof(double)) w.WriteNumberValue((double)v);
            else if (t.IsEnum || t.IsPrimitive) w.WriteNumberValue(System.Convert.ToInt64(v));
            else if (Serializer.ElementType(t) is Type e) {
                w.WriteStartArray();
                if (v != null) foreach (var x in (IList)v) Value(w, x, e, depth);
                w.WriteEndArray();
            } else if (depth < 10) Write(w, v ?? Serializer.Create(t), depth + 1);
            else w.WriteNullValue();
        }
    }

    // Converts JSON values to field values: Unity's JSON shapes, plus the prefab format's arrays, refs and resources.
    internal static class JsonValues {
        const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        internal static void Set(object target, string name, JsonElement v, GameObject root, bool strict) {
            FieldInfo f = null;
            if (strict) f = Array.Find(Serializer.Fields(target.GetType()), x => x.Name == name);
            else for (var t = target.GetType(); t != null && f == null; t = t.BaseType) f = t.GetField(name, All | BindingFlags.DeclaredOnly);
            if (f != null) { f.SetValue(target, Convert(v, f.FieldType, root, strict)); return; }
            if (strict) return;
            var p = target.GetType().GetProperty(name, All);
            if (p != null && p.CanWrite) p.SetValue(target, Convert(v, p.PropertyType, root, strict));
            else Debug.LogWarning("Prefab: " + target.GetType().Name + " has no field " + name);
        }

        internal static object Convert(JsonElement v, Type t, GameObject root, bool strict) {
            var k = v.ValueKind;
            if (k == JsonValueKind.Null) return t.IsValueType ? Activator.CreateInstance(t) : null;
            if (typeof(Object).IsAssignableFrom(t) || t.IsInterface) {
                if (k != JsonValueKind.Object || root == null && !v.TryGetProperty("resource", out _)) return null;
                if (v.TryGetProperty("resource", out var res)) {
                    var o = Resources.Load(res.GetString(), t.IsInterface ? typeof(GameObject) : t);
                    if (o == null) Debug.LogError("Prefab: missing resource " + res.GetString());
                    return t.IsInterface && o is GameObject rg ? rg.GetComponent(t) : o;
                }
                if (!v.TryGetProperty("ref", out var rf)) return null;
                var path = rf.GetString();
                var g = path == "" ? root : root.transform.Find(path)?.gameObject;
                if (g == null) { Debug.LogError("Prefab " + root.name + ": no object at " + path); return null; }
                if (v.TryGetProperty("type", out var ct)) return g.GetComponent(PrefabLoader.Resolve(ct.GetString()));
                if (t.IsInstanceOfType(g)) return g;
                if (typeof(Transform).IsAssignableFrom(t)) return g.transform;
                return g.GetComponent(t);
            }
            if (t == typeof(string)) return k == JsonValueKind.String ? v.GetString() : v.GetRawText();
            if (t == typeof(bool)) return k == JsonValueKind.True || k == JsonValueKind.Number && v.GetDouble() != 0;
            if (t.IsEnum) return k == JsonValueKind.String ? Enum.Parse(t, v.GetString(), true) : Enum.ToObject(t, v.GetInt64());
            if (t.IsPrimitive) return System.Convert.ChangeType(k == JsonValueKind.String ? double.Parse(v.GetString(), System.Globalization.CultureInfo.InvariantCulture) : v.GetDouble(), t);
            var e = Serializer.ElementType(t);
            if (e != null) {
                if (k != JsonValueKind.Array) return t.IsArray ? Array.CreateInstance(e, 0) : Serializer.Create(t);
                var list = new ArrayList();
                foreach (var x in v.EnumerateArray()) list.Add(Convert(x, e, root, strict));
                if (t.IsArray) { var a = Array.CreateInstance(e, list.Count); list.CopyTo(a); return a; }
                var l = (IList)Serializer.Create(t);
                foreach (var x in list) l.Add(x);
                return l;
            }
            if (k == JsonValueKind.Number) {
                var op = t.GetMethod("op_Implicit", new[] { typeof(int) });
                return op != null ? op.Invoke(null, new object[] { v.GetInt32() }) : Activator.CreateInstance(t);
            }
            if (k == JsonValueKind.Array && t.IsValueType) {
                var vals = new System.Collections.Generic.List<float>();
                foreach (var x in v.EnumerateArray()) vals.Add(x.GetSingle());
                if (t == typeof(Quaternion) && vals.Count == 3) return Quaternion.Euler(vals[0], vals[1], vals[2]);
                object s = Activator.CreateInstance(t);
                var fs = t.GetFields(All);
                for (int i = 0; i < fs.Length && i < vals.Count; i++) fs[i].SetValue(s, System.Convert.ChangeType(vals[i], fs[i].FieldType));
                if (t == typeof(Color) && vals.Count == 3) s = new Color(vals[0], vals[1], vals[2], 1);
                return s;
            }
            if (k != JsonValueKind.Object) return t.IsValueType ? Activator.CreateInstance(t) : null;
            var n = Serializer.Create(t);
            if (!t.IsValueType) Serializer.FillDefaults(n);
            foreach (var p in v.EnumerateObject()) Set(n, p.Name, p.Value, root, strict);
            return n;
        }
    }
}
