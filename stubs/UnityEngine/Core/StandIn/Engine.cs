// Stand-in for the Unity player loop: object registry, messages, frame loop, boot and scripted input.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine.StandIn {
    public static class Engine {
        public static float frameStep = 1f / 60f;
        public static Vector3 mousePosition;
        public static bool quitRequested;
        public static readonly List<Exception> exceptions = new List<Exception>();
        public static event Action FixedTick, OnReset;

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<(string name, Action build)> scenes = new List<(string, Action)>();
        internal static readonly List<Component> active = new List<Component>(), starting = new List<Component>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        internal static readonly List<(Object obj, float time)> delayedDestroys = new List<(Object, float)>();
        static readonly List<Object> pendingDestroys = new List<Object>();
        static readonly List<(KeyCode key, bool press)> keyEvents = new List<(KeyCode, bool)>();
        internal static GameObject constructing;
        internal static bool loadingScene;

        internal class Invocation { public MonoBehaviour owner; public MethodInfo method; public float due; }
        internal enum Msg { Awake, OnEnable, Start, FixedUpdate, Update, LateUpdate, OnDisable, OnDestroy, OnApplicationQuit, OnValidate }
        static readonly Dictionary<Type, MethodInfo[]> messages = new Dictionary<Type, MethodInfo[]>();

        public static void RegisterScene(string name, Action build) {
            scenes.RemoveAll(s => s.name == name);
            scenes.Add((name, build));
        }

        public static void Press(KeyCode key) => keyEvents.Add((key, true));
        public static void Release(KeyCode key) => keyEvents.Add((key, false));

        // Runs every [RuntimeInitializeOnLoadMethod] of the given assemblies around loading the first scene.
        public static void Boot(string firstScene, params Assembly[] game) {
            var before = new List<MethodInfo>(); var after = new List<MethodInfo>();
            foreach (var a in game) {
                Type[] types;
                try { types = a.GetTypes(); } catch (ReflectionTypeLoadException e) { types = Array.FindAll(e.Types, t => t != null); }
                foreach (var t in types)
                    foreach (var m in t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
                        var at = m.GetCustomAttribute<RuntimeInitializeOnLoadMethodAttribute>();
                        // Every load type other than BeforeSceneLoad runs after the first scene
                        // loads, whereas Unity runs SubsystemRegistration, AfterAssembliesLoaded
                        // and BeforeSplashScreen before the scene as well.
                        if (at != null) (at.loadType == RuntimeInitializeLoadType.BeforeSceneLoad ? before : after).Add(m);
                    }
            }
            foreach (var m in before) Run(m);
            SceneManager.Load(firstScene);
            foreach (var m in after) Run(m);
            static void Run(MethodInfo m) { try { m.Invoke(null, null); } catch (TargetInvocationException e) { Debug.LogException(e.InnerException); } }
        }

        // Destroys every scene object without messages and clears the stand-in's state (loaded assets stay cached).
        public static void Reset() {
            foreach (var g in objects) Kill(g);
            objects.Clear(); active.Clear(); starting.Clear(); coroutines.Clear(); invokes.Clear();
            delayedDestroys.Clear(); pendingDestroys.Clear(); keyEvents.Clear(); exceptions.Clear();
            SceneManager.Reset();
            Time.t = Time.ut = Time.ft = 0; Time.dt = Time.udt = 0; Time.scale = 1; Time.frames = 0; Time.inFixed = false;
            Time.fixedDt = Settings.fixedDeltaTime;
            Input.held.Clear(); Input.down.Clear(); Input.up.Clear();
            mousePosition = Vector3.zero; quitRequested = false; loadingScene = false; frameStep = 1f / 60f;
            Cursor.visible = true;
            PlayerPrefs.Forget();
            OnReset?.Invoke();
        }
        internal static void Kill(GameObject g) {
            g.destroyed = true;
            foreach (var c in g.comps) c.destroyed = true;
            foreach (var c in g.transform.children) Kill(c.gameObject);
        }

        public static void Run(float seconds) {
            double end = Time.ut + seconds - 1e-6;
            while (Time.ut < end) Frame();
        }

        // One frame: input, clock, Start, fixed steps, Update, Invoke, coroutines, LateUpdate, end of frame.
        public static void Frame() {
            ApplyInput();
            Time.udt = frameStep; Time.dt = frameStep * Time.scale;
            Time.ut += Time.udt; Time.t += Time.dt; Time.frames++;
            RunStarts();
            // Unity limits how much time one frame may hand to fixed steps through
            // Time.maximumDeltaTime; this loop has no such limit. For example, a frameStep of 1
            // second with the default 0.02 fixed step runs 50 FixedUpdates in that single frame.
            while (Time.ft + Time.fixedDt <= Time.t + 1e-7) {
                Time.ft += Time.fixedDt; Time.inFixed = true;
                try {
                    RunStarts();
                    Phase(Msg.FixedUpdate);
                    try { FixedTick?.Invoke(); } catch (Exception e) { Debug.LogException(e); }
                } finally { Time.inFixed = false; }
            }
            RunStarts();
            Phase(Msg.Update);
            foreach (var i in invokes.ToArray()) {
                if (!i.owner) invokes.Remove(i);
                else if (i.due <= Time.time && invokes.Remove(i)) Call(i.owner, i.method);
            }
            RunCoroutines(false);
            Phase(Msg.LateUpdate);
            RunCoroutines(true);
            foreach (var d in delayedDestroys.ToArray()) if (d.time <= Time.time) { delayedDestroys.Remove(d); MarkDestroy(d.obj); }
            while (pendingDestroys.Count > 0) { var o = pendingDestroys[0]; pendingDestroys.RemoveAt(0); DestroyNow(o); }
            if (SceneManager.pending != null) { var n = SceneManager.pending; SceneManager.pending = null; SceneManager.Load(n); }
            Input.down.Clear(); Input.up.Clear();
        }

        static void ApplyInput() {
            var seen = new HashSet<KeyCode>();
            int n = 0;
            for (; n < keyEvents.Count && seen.Add(keyEvents[n].key); n++) {
                var (k, press) = keyEvents[n];
                if (press && Input.held.Add(k)) Input.down.Add(k);
                if (!press && Input.held.Remove(k)) Input.up.Add(k);
            }
            keyEvents.RemoveRange(0, n);
        }

        static void RunStarts() {
            for (int guard = 0; starting.Count > 0 && guard < 100; guard++) {
                var list = starting.ToArray(); starting.Clear();
                foreach (var c in list) if (c.on && !c.started && !c.destroyed) { c.started = true; Call(c, Msg.Start); }
            }
        }
        static void Phase(Msg m) {
            foreach (var c in active.ToArray()) if (c.on && c.started && !c.destroyed) Call(c, m);
        }
        static void RunCoroutines(bool atEnd) {
            foreach (var c in coroutines.ToArray()) if (c.Ready(atEnd)) c.Step();
            coroutines.RemoveAll(c => c.done);
        }
        internal static void Broadcast(Msg m) { foreach (var c in active.ToArray()) if (c.on) Call(c, m); }

        // Message lookup: the most derived parameterless method of that name, public or not.
        internal static MethodInfo FindMethod(Type t, string name) {
            for (; t != null && t != typeof(Component); t = t.BaseType) {
                var m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                if (m != null) return m;
            }
            return null;
        }
        internal static void Call(Component c, Msg m) {
            if (!messages.TryGetValue(c.GetType(), out var ms)) {
                var names = Enum.GetNames(typeof(Msg));
                messages[c.GetType()] = ms = Array.ConvertAll(names, n => FindMethod(c.GetType(), n));
            }
            if (ms[(int)m] != null) Call(c, ms[(int)m]);
        }
        internal static void Call(object target, MethodInfo m) {
            try { m.Invoke(target, null); } catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
        }

        internal static Component Construct(Type type, GameObject g) {
            if (!typeof(Component).IsAssignableFrom(type) || type.IsAbstract) throw new ArgumentException("AddComponent: " + type + " is not a component type.");
            constructing = g;
            try {
                var c = (Component)Activator.CreateInstance(type, true);
                c.go = g;
                return c;
            } catch (TargetInvocationException e) { throw e.InnerException; } finally { constructing = null; }
        }

        internal static void Register(GameObject g) { g.sceneRef = SceneManager.GetActiveScene(); objects.Add(g); Refresh(g, false); }

        static bool Live(GameObject g) {
            var p = g.transform.parent;
            return !g.template && !g.dying && !g.destroyed && g.selfActive && (p == null || p.gameObject.live);
        }
        // Sends Awake/OnEnable/OnDisable for the objects under g whose active-in-hierarchy state changed.
        internal static void Refresh(GameObject g, bool force) {
            bool now = Live(g);
            if (now == g.live && !force) return;
            g.live = now;
            foreach (var c in g.comps.ToArray()) RefreshComponent(c);
            foreach (Transform t in g.transform) Refresh(t.gameObject, false);
        }
        internal static void RefreshComponent(Component c) {
            var g = c.go;
            if (g.live && !c.awoken && !c.dying) { c.awoken = true; Call(c, Msg.Awake); }
            bool want = g.live && c.Enabled && !c.dying && !c.destroyed;
            if (want && !c.on) {
                c.on = true; active.Add(c);
                Call(c, Msg.OnEnable);
                if (!c.started) starting.Add(c);
            } else if (!want && c.on) {
                c.on = false; active.Remove(c);
                Call(c, Msg.OnDisable);
            }
            if (!g.live && c is MonoBehaviour mb) mb.StopAllCoroutines();
        }

        internal static void MarkDestroy(Object o) { if (!pendingDestroys.Contains(o)) pendingDestroys.Add(o); }

        internal static void DestroyNow(Object o) {
            if (!o || o.dying) return;
            if (o is GameObject g) {
                g.dying = true;
                Refresh(g, false);
                Each(g, x => { foreach (var c in x.comps.ToArray()) if (c.awoken) { c.awoken = false; Call(c, Msg.OnDestroy); } });
                g.transform.par?.children.Remove(g.transform);
                g.transform.par = null;
                Each(g, x => { objects.Remove(x); foreach (var c in x.comps) Gone(c); x.destroyed = true; });
            } else if (o is Component c) {
                if (c is Transform) { Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead."); return; }
                c.dying = true;
                RefreshComponent(c);
                if (c.awoken) Call(c, Msg.OnDestroy);
                c.go.comps.Remove(c);
                Gone(c);
            } else o.destroyed = true;
        }
        static void Each(GameObject g, Action<GameObject> f) { f(g); foreach (var c in g.transform.children.ToArray()) Each(c.gameObject, f); }
        static void Gone(Component c) {
            c.on = false; active.Remove(c); c.destroyed = true;
            if (c is MonoBehaviour mb) { mb.StopAllCoroutines(); invokes.RemoveAll(i => i.owner == mb); }
        }

        // Objects for FindObject(s)OfType: active objects of loaded scenes, enabled behaviours.
        internal static List<Object> Find(Type t, bool first) {
            var r = new List<Object>();
            foreach (var g in objects) {
                if (!g.live) continue;
                if (t.IsInstanceOfType(g)) r.Add(g);
                else foreach (var c in g.comps) if (t.IsInstanceOfType(c) && c.Enabled) r.Add(c);
                if (first && r.Count > 0) break;
            }
            return r;
        }
    }
}
