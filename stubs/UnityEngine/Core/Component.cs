// Stand-in for Unity's Component, Behaviour and MonoBehaviour: owner object, enabled state, coroutines, Invoke.
using System;
using System.Collections;
using System.Reflection;
using UnityEngine.StandIn;

namespace UnityEngine {
    public class Component : Object {
        internal GameObject go;
        internal bool awoken, on, started;
        /// <summary>
        /// The owner comes from the engine's pending-object slot, which is then cleared, so a
        /// component made any other way gets no game object. Unity attaches components only through
        /// AddComponent, and one made with new stays without a game object.
        /// </summary>
        public Component() { go = Engine.constructing; Engine.constructing = null; }
        internal override string GetName() => go?.name ?? "";
        internal override void SetName(string v) { if (go != null) go.name = v; }
        internal virtual bool Enabled => true;

        public GameObject gameObject => go;
        public Transform transform => go.transform;
        public string tag { get => go.tag; set => go.tag = value; }
        public T GetComponent<T>() => go.GetComponent<T>();
        public Component GetComponent(Type type) => go.GetComponent(type);
        public T[] GetComponents<T>() => go.GetComponents<T>();
        public T GetComponentInChildren<T>() => go.GetComponentInChildren<T>(false);
        public T GetComponentInChildren<T>(bool includeInactive) => go.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>() => go.GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive) => go.GetComponentsInChildren<T>(includeInactive);
    }

    public class Behaviour : Component {
        bool _enabled = true;
        internal override bool Enabled => _enabled;
        public bool enabled {
            get => _enabled;
            set { if (_enabled == value) return; _enabled = value; Engine.RefreshComponent(this); }
        }
        public bool isActiveAndEnabled => on;
        internal void SetEnabled(bool v) => _enabled = v;
    }

    public class MonoBehaviour : Behaviour {
        public Coroutine StartCoroutine(IEnumerator routine) {
            if (routine == null) throw new ArgumentNullException(nameof(routine));
            if (!gameObject.activeInHierarchy || gameObject.template) {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            var c = new Coroutine(this, routine);
            Engine.coroutines.Add(c);
            c.Step();
            return c;
        }
        public Coroutine StartCoroutine(string methodName) {
            var m = Engine.FindMethod(GetType(), methodName);
            if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
            return StartCoroutine((IEnumerator)m.Invoke(this, null));
        }
        public void StopCoroutine(Coroutine routine) { if (routine != null) routine.done = true; }
        public void StopAllCoroutines() { foreach (var c in Engine.coroutines) if (c.owner == this) c.done = true; }

        public void Invoke(string methodName, float time) {
            var m = Engine.FindMethod(GetType(), methodName);
            if (m == null) { Debug.LogError("Trying to Invoke method: " + GetType().Name + "." + methodName + " couldn't be called."); return; }
            Engine.invokes.Add(new Engine.Invocation { owner = this, method = m, due = Time.time + Math.Max(time, 0) });
        }
        public void CancelInvoke() { Engine.invokes.RemoveAll(i => i.owner == this); }
    }
}
