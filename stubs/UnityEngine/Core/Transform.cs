// Stand-in for Unity's Transform and RectTransform: hierarchy and local/world placement, no rendering.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.StandIn;

namespace UnityEngine {
    public class Transform : Component, IEnumerable {
        [NonSerialized] internal Transform par;
        [NonSerialized] internal readonly List<Transform> children = new List<Transform>();
        [NonSerialized] Vector3 lp, ls = Vector3.one;
        [NonSerialized] Quaternion lr = Quaternion.identity;

        public Vector3 localPosition { get => lp; set => lp = value; }
        public Quaternion localRotation { get => lr; set => lr = value; }
        public Vector3 localScale { get => ls; set => ls = value; }
        public Vector3 localEulerAngles { get => lr.eulerAngles; set => lr = Quaternion.Euler(value); }
        public Vector3 position {
            get => par == null ? lp : par.TransformPoint(lp);
            set => lp = par == null ? value : par.InverseTransformPoint(value);
        }
        public Quaternion rotation {
            get => par == null ? lr : par.rotation * lr;
            set => lr = par == null ? value : Quaternion.Inverse(par.rotation) * value;
        }
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 lossyScale => par == null ? ls : Vector3.Scale(par.lossyScale, ls);
        public Vector3 right => rotation * Vector3.right;
        public Vector3 up => rotation * Vector3.up;
        public Vector3 forward => rotation * Vector3.forward;

        public Vector3 TransformPoint(Vector3 p) {
            p = lp + lr * Vector3.Scale(ls, p);
            return par == null ? p : par.TransformPoint(p);
        }
        public Vector3 InverseTransformPoint(Vector3 p) {
            if (par != null) p = par.InverseTransformPoint(p);
            p = Quaternion.Inverse(lr) * (p - lp);
            return new Vector3(ls.x == 0 ? 0 : p.x / ls.x, ls.y == 0 ? 0 : p.y / ls.y, ls.z == 0 ? 0 : p.z / ls.z);
        }
        public void Translate(float x, float y, float z) => position += rotation * new Vector3(x, y, z);
        public void Rotate(float xAngle, float yAngle, float zAngle) => lr = lr * Quaternion.Euler(xAngle, yAngle, zAngle);

        public Transform parent { get => par; set => SetParent(value, true); }
        public Transform root => par == null ? this : par.root;
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();

        public void SetParent(Transform p) => SetParent(p, true);
        public void SetParent(Transform p, bool worldPositionStays) {
            if (p == par) return;
            for (var t = p; t != null; t = t.par) if (t == this) { Debug.LogError("Cannot make a transform a child of itself."); return; }
            Vector3 wp = position, sc = lossyScale; Quaternion wr = rotation;
            par?.children.Remove(this);
            par = p;
            p?.children.Add(this);
            if (worldPositionStays) {
                Vector3 ps = p == null ? Vector3.one : p.lossyScale;
                position = wp; rotation = wr;
                ls = new Vector3(ps.x == 0 ? 0 : sc.x / ps.x, ps.y == 0 ? 0 : sc.y / ps.y, ps.z == 0 ? 0 : sc.z / ps.z);
            }
            if (p != null && !p.gameObject.template) gameObject.SetScene(p.gameObject.sceneRef);
            Engine.Refresh(gameObject, false);
        }

        public Transform Find(string n) {
            Transform t = this;
            foreach (var part in n.Split('/')) {
                Transform next = null;
                foreach (var c in t.children) if (c.name == part) { next = c; break; }
                if (next == null) return null;
                t = next;
            }
            return t;
        }
        public int GetSiblingIndex() => par == null ? Engine.objects.FindAll(g => g.transform.par == null && g.sceneRef == gameObject.sceneRef).IndexOf(gameObject) : par.children.IndexOf(this);
        public void SetSiblingIndex(int index) {
            // Unity also reorders root objects within their scene; here the call does nothing on a
            // root transform.
            if (par == null) return;
            par.children.Remove(this);
            par.children.Insert(Math.Clamp(index, 0, par.children.Count), this);
        }
        public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);
        internal void CopyLocal(Transform o) { lp = o.lp; lr = o.lr; ls = o.ls; }
    }

    public sealed class RectTransform : Transform {
        public Vector2 pivot = new Vector2(0.5f, 0.5f);
        public Vector2 sizeDelta = new Vector2(100, 100);
        /// <summary>
        /// Here this is the x and y of the local position. In Unity it is the pivot's offset from
        /// the anchor reference point, which equals the local position only when the anchors meet
        /// at the parent's pivot.
        /// </summary>
        public Vector2 anchoredPosition { get => localPosition; set => localPosition = new Vector3(value.x, value.y, localPosition.z); }
        /// <summary>
        /// The size here is always sizeDelta. Unity adds sizeDelta to the span between the anchors,
        /// so stretched anchors give a larger rect there.
        /// </summary>
        public Rect rect => new Rect(-pivot.x * sizeDelta.x, -pivot.y * sizeDelta.y, sizeDelta.x, sizeDelta.y);
    }
}
