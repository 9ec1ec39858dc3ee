// Stand-in for Unity's Resources: JSON prefabs, text assets and placeholder sprites/clips/mixers read from the output's Resources folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using UnityEngine.StandIn;

namespace UnityEngine {
    public static class Resources {
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);
        static Dictionary<string, string> files;
        static readonly (string ext, string type)[] placeholders = { (".sprite", "UnityEngine.Sprite"), (".audio", "UnityEngine.AudioClip"), (".mixer", "UnityEngine.Audio.AudioMixer") };

        static string FilePath(string rel) {
            if (files == null) {
                files = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                var root = Path.Combine(AppContext.BaseDirectory, "Resources");
                if (Directory.Exists(root))
                    foreach (var f in Directory.EnumerateFiles(root, "*", SearchOption.AllDirectories))
                        files[Path.GetRelativePath(root, f).Replace('\\', '/')] = f;
            }
            return files.TryGetValue(rel, out var p) ? p : null;
        }

        public static Object Load(string path) => Load(path, typeof(Object));
        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
        public static Object Load(string path, Type systemTypeInstance) {
            var t = systemTypeInstance;
            Object asset = null;
            // Only .json and .txt files load as a TextAsset here, while Unity also loads other
            // text extensions such as .bytes, .csv and .xml this way.
            if (t == typeof(TextAsset)) asset = Get(path, ".json", t) ?? Get(path, ".txt", t);
            else {
                // Unless the requested type is TextAsset, a .json file is always built as a
                // prefab, so Load(path) or Load<Object>(path) never gives a TextAsset here, while
                // Unity returns one for a JSON text file.
                if (t.IsAssignableFrom(typeof(GameObject)) || typeof(Component).IsAssignableFrom(t)) asset = Get(path, ".json", typeof(GameObject));
                foreach (var (ext, name) in placeholders) {
                    var at = typeof(Object).Assembly.GetType(name);
                    if (asset == null && at != null && t.IsAssignableFrom(at)) asset = Get(path, ext, at);
                }
            }
            if (asset is GameObject g && typeof(Component).IsAssignableFrom(t)) return g.GetComponent(t);
            return t.IsInstanceOfType(asset) ? asset : null;
        }

        static Object Get(string path, string ext, Type t) {
            string key = path + ext + "|" + t.Name;
            if (cache.TryGetValue(key, out var o)) return o;
            var file = FilePath(path + ext);
            if (file == null) return null;
            var name = Path.GetFileName(path);
            if (t == typeof(TextAsset)) o = new TextAsset(File.ReadAllText(file));
            else if (t == typeof(GameObject)) o = PrefabLoader.Load(file);
            else o = (Object)Serializer.Create(t);
            o.name = name;
            return cache[key] = o;
        }
    }

    // Builds an inactive template object tree from a prefab JSON file (format in README).
    internal static class PrefabLoader {
        static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();

        internal static GameObject Load(string file) {
            using var doc = JsonDocument.Parse(File.ReadAllText(file), new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true });
            var pending = new List<(Component c, JsonElement fields)>();
            var root = Build(doc.RootElement, null, pending);
            foreach (var (c, f) in pending)
                if (f.ValueKind == JsonValueKind.Object)
                    foreach (var p in f.EnumerateObject()) JsonValues.Set(c, p.Name, p.Value, root, false);
            var all = root.GetComponentsInChildren<Component>(true);
            foreach (var c in all) Serializer.FillDefaults(c);
            foreach (var c in all) Engine.Call(c, Engine.Msg.OnValidate);
            return root;
        }

        static GameObject Build(JsonElement e, Transform parent, List<(Component, JsonElement)> pending) {
            var comps = e.TryGetProperty("components", out var cs) ? cs : default;
            bool rect = false;
            if (comps.ValueKind == JsonValueKind.Array) foreach (var c in comps.EnumerateArray()) rect |= Resolve(c.GetProperty("type").GetString()) == typeof(RectTransform);
            var g = new GameObject(e.TryGetProperty("name", out var n) ? n.GetString() : "GameObject", rect, true);
            if (e.TryGetProperty("active", out var a)) g.selfActive = a.GetBoolean();
            if (e.TryGetProperty("layer", out var l)) g.layer = l.GetInt32();
            if (e.TryGetProperty("tag", out var tg)) g.tag = tg.GetString();
            var tr = g.transform;
            if (parent != null) { tr.par = parent; parent.children.Add(tr); }
            if (e.TryGetProperty("position", out var p)) tr.localPosition = (Vector3)JsonValues.Convert(p, typeof(Vector3), null, false);
            if (e.TryGetProperty("rotation", out var r)) tr.localRotation = Quaternion.Euler((Vector3)JsonValues.Convert(r, typeof(Vector3), null, false));
            if (e.TryGetProperty("scale", out var s)) tr.localScale = (Vector3)JsonValues.Convert(s, typeof(Vector3), null, false);
            var claimed = new HashSet<Component> { tr };
            if (comps.ValueKind == JsonValueKind.Array)
                foreach (var c in comps.EnumerateArray()) {
                    var name = c.GetProperty("type").GetString();
                    var t = Resolve(name);
                    if (t == null) { Debug.LogError("Prefab " + g.name + ": unknown component type " + name); continue; }
                    Component comp = typeof(Transform).IsAssignableFrom(t) ? tr : null;
                    if (comp == null) foreach (var x in g.comps) if (x.GetType() == t && !claimed.Contains(x)) { comp = x; break; }
                    comp ??= g.AddComponent(t);
                    claimed.Add(comp);
                    if (comp is Behaviour b && c.TryGetProperty("enabled", out var en)) b.SetEnabled(en.GetBoolean());
                    pending.Add((comp, c.TryGetProperty("fields", out var f) ? f : default));
                }
            if (e.TryGetProperty("children", out var ch)) foreach (var c in ch.EnumerateArray()) Build(c, tr, pending);
            return g;
        }

        internal static Type Resolve(string name) {
            if (types.TryGetValue(name, out var t)) return t;
            foreach (var asm in AppDomain.CurrentDomain.GetAssemblies()) {
                Type[] all;
                try { all = asm.GetTypes(); } catch (System.Reflection.ReflectionTypeLoadException x) { all = x.Types; }
                foreach (var c in all)
                    if (c != null && typeof(Component).IsAssignableFrom(c) && (c.FullName == name || c.Name == name)) { t = c; if (c.FullName == name) break; }
                if (t != null && t.FullName == name) break;
            }
            return types[name] = t;
        }
    }
}
