// Stand-in for Unity's serializer rules and Instantiate: which fields are serialized, deep copies with reference remapping.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.StandIn;

namespace UnityEngine {
    internal static class Serializer {
        const int MaxDepth = 10;
        static readonly Dictionary<Type, FieldInfo[]> fields = new Dictionary<Type, FieldInfo[]>();
        static readonly Assembly own = typeof(Object).Assembly;

        // Serialized fields: public or [SerializeField] (every field on the engine's own types), not [NonSerialized], static or readonly.
        internal static FieldInfo[] Fields(Type t) {
            if (fields.TryGetValue(t, out var r)) return r;
            var levels = new List<FieldInfo>();
            for (var x = t; x != null && x != typeof(object) && x != typeof(Object) && x != typeof(Component) && x != typeof(Behaviour) && x != typeof(MonoBehaviour) && x != typeof(ValueType); x = x.BaseType) {
                var level = new List<FieldInfo>();
                foreach (var f in x.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
                    if (f.IsDefined(typeof(NonSerializedAttribute)) || f.IsInitOnly || !IsSerializable(f.FieldType)) continue;
                    if (x.Assembly != own && !f.IsPublic && !f.IsDefined(typeof(SerializeField))) continue;
                    level.Add(f);
                }
                levels.InsertRange(0, level);
            }
            return fields[t] = levels.ToArray();
        }

        static bool IsList(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);
        internal static Type ElementType(Type t) => t.IsArray ? t.GetElementType() : IsList(t) ? t.GetGenericArguments()[0] : null;
        static bool IsPlainClass(Type t) => t.IsDefined(typeof(SerializableAttribute), false) && !t.IsAbstract && !t.IsGenericTypeDefinition
            && !typeof(Delegate).IsAssignableFrom(t) && !(t.Namespace ?? "").StartsWith("System");

        internal static bool IsSerializable(Type t) {
            if (t.IsPrimitive || t == typeof(string) || t.IsEnum || typeof(Object).IsAssignableFrom(t)) return t != typeof(IntPtr) && t != typeof(UIntPtr);
            var e = ElementType(t);
            if (e != null) return (!t.IsArray || t.GetArrayRank() == 1) && ElementType(e) == null && IsSerializable(e);
            if (t.IsValueType) return t.Assembly == own || IsPlainClass(t);
            return IsPlainClass(t);
        }

        internal static object Create(Type t) {
            if (t.IsValueType) return Activator.CreateInstance(t);
            return t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
        }

        internal static void CopyFields(object src, object dst, Func<Object, Object> remap, int depth) {
            foreach (var f in Fields(src.GetType())) f.SetValue(dst, Copy(f.GetValue(src), f.FieldType, remap, depth));
        }

        static object Copy(object v, Type t, Func<Object, Object> remap, int depth) {
            if (v == null) return null;
            if (v is Object o) return remap(o);
            if (t.IsPrimitive || t.IsEnum || v is string || (t.IsValueType && t.Assembly == own)) return v;
            var e = ElementType(t);
            if (t.IsArray) { var a = (Array)v; var r = Array.CreateInstance(e, a.Length); for (int i = 0; i < a.Length; i++) r.SetValue(Copy(a.GetValue(i), e, remap, depth), i); return r; }
            if (e != null) { var l = (IList)Create(t); foreach (var x in (IList)v) l.Add(Copy(x, e, remap, depth)); return l; }
            // Beyond ten nested plain-class levels the copy gets null and nothing is logged, while
            // Unity warns that its serialization depth limit was exceeded.
            if (depth >= MaxDepth) return null;
            var n = Create(t);
            CopyFields(v, n, remap, depth + 1);
            return n;
        }

        // What Unity's serializer leaves behind on a loaded object: no null strings, arrays, lists or plain serializable classes.
        internal static void FillDefaults(object o) => Fill(o, 0);
        static void Fill(object o, int depth) {
            foreach (var f in Fields(o.GetType())) {
                object v = f.GetValue(o), n = Filled(v, f.FieldType, depth);
                if (!ReferenceEquals(v, n)) f.SetValue(o, n);
            }
        }
        static object Filled(object v, Type t, int depth) {
            if (t.IsPrimitive || t.IsEnum || typeof(Object).IsAssignableFrom(t) || t.IsValueType) return v;
            if (t == typeof(string)) return v ?? "";
            var e = ElementType(t);
            if (t.IsArray) {
                var a = (Array)v ?? Array.CreateInstance(e, 0);
                for (int i = 0; i < a.Length; i++) { var x = a.GetValue(i); var y = Filled(x, e, depth); if (!ReferenceEquals(x, y)) a.SetValue(y, i); }
                return a;
            }
            if (e != null) {
                var l = (IList)v ?? (IList)Create(t);
                for (int i = 0; i < l.Count; i++) { var x = l[i]; var y = Filled(x, e, depth); if (!ReferenceEquals(x, y)) l[i] = y; }
                return l;
            }
            if (depth >= MaxDepth) return v;
            v ??= Create(t);
            Fill(v, depth + 1);
            return v;
        }
    }

    internal static class Cloner {
        internal static Object Clone(Object original, Transform parent, bool worldStays, Vector3? pos, Quaternion? rot) {
            if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
            var srcRoot = original as GameObject ?? (original as Component)?.gameObject;
            if (srcRoot == null) {
                var copy = (Object)Serializer.Create(original.GetType());
                // Unlike Unity, whose serializer leaves a clone with empty strings, arrays, lists
                // and plain serializable classes in place of nulls, this path copies nulls as they
                // are, because FillDefaults runs only on cloned hierarchies.
                Serializer.CopyFields(original, copy, x => x, 0);
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<Object, Object>();
            var pairs = new List<(Component src, Component dst)>();
            var root = Tree(srcRoot, map, pairs);
            root.name = srcRoot.name + "(Clone)";
            Object Remap(Object o) => map.TryGetValue(o, out var m) ? m : o;
            foreach (var (s, d) in pairs) {
                Serializer.CopyFields(s, d, Remap, 0);
                Serializer.FillDefaults(d);
            }
            var rt = root.transform; var st = srcRoot.transform;
            if (pos.HasValue) { rt.localPosition = pos.Value; rt.localRotation = rot.Value; }
            else if (parent == null || worldStays) { rt.localPosition = st.position; rt.localRotation = st.rotation; }
            if (parent != null) rt.SetParent(parent, pos.HasValue || worldStays);
            var scene = parent != null && !parent.gameObject.template ? parent.gameObject.sceneRef : SceneManagement.SceneManager.GetActiveScene();
            Activate(root, scene);
            Engine.Refresh(root, false);
            return map[original];
        }

        static GameObject Tree(GameObject src, Dictionary<Object, Object> map, List<(Component, Component)> pairs) {
            var g = new GameObject(src.name, src.transform is RectTransform, true);
            map[src] = g; map[src.transform] = g.transform;
            g.selfActive = src.selfActive; g.layer = src.layer; g.hideFlags = src.hideFlags; g.CopyTag(src);
            g.transform.CopyLocal(src.transform);
            pairs.Add((src.transform, g.transform));
            foreach (var c in src.comps) {
                if (c is Transform) continue;
                var d = Engine.Construct(c.GetType(), g);
                if (c is Behaviour b) ((Behaviour)d).SetEnabled(b.enabled);
                g.comps.Add(d); map[c] = d; pairs.Add((c, d));
            }
            foreach (var ch in src.transform.children) {
                var cg = Tree(ch.gameObject, map, pairs);
                cg.transform.par = g.transform; g.transform.children.Add(cg.transform);
            }
            return g;
        }

        static void Activate(GameObject g, SceneManagement.Scene scene) {
            g.template = false; g.sceneRef = scene; Engine.objects.Add(g);
            foreach (var c in g.transform.children) Activate(c.gameObject, scene);
        }
    }
}
