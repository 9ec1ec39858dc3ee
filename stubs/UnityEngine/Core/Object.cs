// Stand-in for Unity's UnityEngine.Object: names, destroyed-equals-null, Destroy, Instantiate, FindObjectsOfType.
using System;
using System.Collections.Generic;
using UnityEngine.StandIn;

namespace UnityEngine {
    public class Object {
        static int nextId;
        /// <summary>
        /// Each object takes the next positive number counting up from 1, while Unity gives objects
        /// created at runtime negative instance IDs.
        /// </summary>
        internal int id = ++nextId;
        internal bool destroyed, dying;
        string _name = "";
        public string name { get => GetName(); set => SetName(value); }
        internal virtual string GetName() => _name;
        internal virtual void SetName(string v) => _name = v;
        public HideFlags hideFlags { get; set; }
        public int GetInstanceID() => id;

        public static bool operator ==(Object a, Object b) {
            bool an = (object)a == null || a.destroyed, bn = (object)b == null || b.destroyed;
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => (object)o != null && !o.destroyed;
        public override bool Equals(object o) => o is Object x ? this == x : o == null && destroyed;
        public override int GetHashCode() => id;
        public override string ToString() => destroyed ? "null" : name + " (" + GetType().FullName + ")";

        public static void Destroy(Object obj) => Destroy(obj, 0f);
        public static void Destroy(Object obj, float t) {
            if (!obj) return;
            if (t > 0) Engine.delayedDestroys.Add((obj, Time.time + t)); else Engine.MarkDestroy(obj);
        }
        public static void DontDestroyOnLoad(Object target) {
            GameObject g = target as GameObject ?? (target as Component)?.gameObject;
            if (g == null) return;
            if (g.transform.parent != null) { Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects."); return; }
            g.SetScene(SceneManagement.SceneManager.ddol);
        }

        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
        public static Object FindObjectOfType(Type type) { var a = Engine.Find(type, true); return a.Count > 0 ? a[0] : null; }
        public static T[] FindObjectsOfType<T>() where T : Object => Engine.Find(typeof(T), false).ConvertAll(o => (T)o).ToArray();
        public static Object[] FindObjectsOfType(Type type) => Engine.Find(type, false).ToArray();

        public static Object Instantiate(Object original) => Cloner.Clone(original, null, false, null, null);
        public static Object Instantiate(Object original, Transform parent) => Cloner.Clone(original, parent, false, null, null);
        public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace) => Cloner.Clone(original, parent, instantiateInWorldSpace, null, null);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Cloner.Clone(original, null, true, position, rotation);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent) => Cloner.Clone(original, parent, true, position, rotation);
        public static T Instantiate<T>(T original) where T : Object => (T)Instantiate((Object)original);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Instantiate((Object)original, parent);
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object => (T)Instantiate((Object)original, parent, worldPositionStays);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Instantiate((Object)original, position, rotation);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object => (T)Instantiate((Object)original, position, rotation, parent);
    }
}
