// Stand-in for Unity's UnityEngine.GameObject: components, active state, layer, tag, scene membership.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;

namespace UnityEngine {
    public sealed class GameObject : Object {
        internal readonly List<Component> comps = new List<Component>();
        internal bool selfActive = true, live, template;
        internal Scene sceneRef;
        internal Transform tr;
        string _tag = "Untagged";

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, false, false) { Engine.Register(this); }
        public GameObject(string name, params Type[] components) : this(name) { foreach (var t in components) AddComponent(t); }
        internal GameObject(string name, bool rect, bool template) {
            this.name = name; this.template = template;
            tr = (Transform)Engine.Construct(rect ? typeof(RectTransform) : typeof(Transform), this);
            comps.Add(tr);
        }

        public Transform transform => tr;
        /// <summary>
        /// Any integer is stored as the layer here, while Unity accepts only layers 0 to 31 and
        /// logs an error for any other value.
        /// </summary>
        public int layer { get; set; }
        public string tag {
            get => _tag;
            // An undefined tag throws ArgumentException here, while Unity throws UnityException
            // with the same message, so a catch for UnityException will not see it.
            set { if (Array.IndexOf(Settings.tags, value) < 0) throw new ArgumentException("Tag: " + value + " is not defined."); _tag = value; }
        }
        public bool CompareTag(string tag) => _tag == tag;
        public Scene scene => sceneRef;
        public GameObject gameObject => this;
        public bool activeSelf => selfActive;
        public bool activeInHierarchy => !destroyed && selfActive && (tr.parent == null || tr.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value) {
            if (selfActive == value) return;
            selfActive = value;
            Engine.Refresh(this, true);
        }

        internal void SetScene(Scene s) { sceneRef = s; foreach (Transform c in tr) c.gameObject.SetScene(s); }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type) {
            if (type == typeof(Transform) || type == typeof(RectTransform) && tr is RectTransform) return tr;
            if (type == typeof(RectTransform)) {
                var r = (RectTransform)Engine.Construct(type, this);
                r.CopyLocal(tr); r.par = tr.par; r.children.AddRange(tr.children);
                foreach (var x in r.children) x.par = r;
                if (r.par != null) r.par.children[r.par.children.IndexOf(tr)] = r;
                tr.destroyed = true; comps[0] = tr = r;
                return r;
            }
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var t in new[] { r.m_Type0, r.m_Type1, r.m_Type2 })
                    if (t != null && GetComponent(t) == null) AddComponent(t);
            var c = Engine.Construct(type, this);
            comps.Add(c);
            if (Engine.loadingScene) Serializer.FillDefaults(c);
            Engine.RefreshComponent(c);
            return c;
        }

        public T GetComponent<T>() { foreach (var c in comps) if (c is T t) return t; return default; }
        public Component GetComponent(Type type) { foreach (var c in comps) if (type.IsInstanceOfType(c)) return c; return null; }
        public T[] GetComponents<T>() { var l = new List<T>(); foreach (var c in comps) if (c is T t) l.Add(t); return l.ToArray(); }
        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
        public T GetComponentInChildren<T>(bool includeInactive) {
            if (!includeInactive && !activeInHierarchy) return default;
            var t = GetComponent<T>();
            if (t != null) return t;
            foreach (Transform c in tr) { t = c.gameObject.GetComponentInChildren<T>(includeInactive); if (t != null) return t; }
            return default;
        }
        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive) { var l = new List<T>(); Collect(l, includeInactive); return l.ToArray(); }
        void Collect<T>(List<T> l, bool inactive) {
            if (!inactive && !activeInHierarchy) return;
            foreach (var c in comps) if (c is T t) l.Add(t);
            foreach (Transform c in tr) c.gameObject.Collect(l, inactive);
        }

        public static GameObject Find(string name) {
            foreach (var g in Engine.objects) {
                if (!g.activeInHierarchy || g.dying) continue;
                if (name.Contains('/')) { if (g.tr.parent == null && name.StartsWith(g.name + "/")) { var t = g.tr.Find(name.Substring(g.name.Length + 1)); if (t != null && t.gameObject.activeInHierarchy) return t.gameObject; } }
                else if (g.name == name) return g;
            }
            return null;
        }
        public static GameObject[] FindGameObjectsWithTag(string tag) {
            if (Array.IndexOf(Settings.tags, tag) < 0) throw new ArgumentException("Tag: " + tag + " is not defined.");
            return Engine.objects.FindAll(g => g._tag == tag && g.activeInHierarchy && !g.dying).ToArray();
        }
        internal void CopyTag(GameObject o) => _tag = o._tag;
    }
}
