// Stand-in for Unity's UnityEngine.Events: UnityEvent with runtime listeners and inspector-style persistent calls.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace UnityEngine.Events {
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    // A call wired in a prefab, as the inspector does: a method by name on the target object
    // (on its first component that has it), with an optional fixed argument.
    [Serializable]
    public class PersistentCall {
        public Object target;
        public string method;
        public string argument;

        internal void Invoke(object[] args) {
            if (target == null || string.IsNullOrEmpty(method)) return;
            object[] targets = target is GameObject go ? go.GetComponents<Component>() : new object[] { target };
            foreach (var t in targets) {
                var ms = t.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    .Where(m => m.Name == method).OrderByDescending(m => m.GetParameters().Length);
                foreach (var m in ms) {
                    var ps = m.GetParameters();
                    if (ps.Length == 0) { Call(m, t, null); return; }
                    if (ps.Length != 1) continue;
                    Type pt = ps[0].ParameterType;
                    object v;
                    if (argument != null) v = pt.IsEnum ? Enum.Parse(pt, argument) : Convert.ChangeType(argument, pt, CultureInfo.InvariantCulture);
                    else if (args.Length == 1 && (args[0] == null ? !pt.IsValueType : pt.IsInstanceOfType(args[0]))) v = args[0];
                    else continue;
                    Call(m, t, new[] { v }); return;
                }
            }
            Debug.LogError("UnityEvent: no method " + method + " on " + target.name);
        }
        static void Call(MethodInfo m, object t, object[] a) => m.Invoke(t, BindingFlags.DoNotWrapExceptions, null, a, null);
    }

    [Serializable]
    public abstract class UnityEventBase {
        [SerializeField] List<PersistentCall> calls = new List<PersistentCall>();
        protected void InvokePersistent(object[] args) {
            if (calls == null) return;
            foreach (var c in calls.ToArray()) c.Invoke(args);
        }
    }

    // Listeners run after the persistent calls, in the order they were added; a copy is walked so
    // a listener may add listeners.
    [Serializable]
    public class UnityEvent : UnityEventBase {
        [NonSerialized] List<UnityAction> ls;
        public void AddListener(UnityAction a) => (ls ??= new List<UnityAction>()).Add(a);
        public void Invoke() {
            InvokePersistent(new object[0]);
            if (ls != null) foreach (var a in ls.ToArray()) a();
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase {
        [NonSerialized] List<UnityAction<T0>> ls;
        public void AddListener(UnityAction<T0> a) => (ls ??= new List<UnityAction<T0>>()).Add(a);
        public void Invoke(T0 arg0) {
            InvokePersistent(new object[] { arg0 });
            if (ls != null) foreach (var a in ls.ToArray()) a(arg0);
        }
    }
}
