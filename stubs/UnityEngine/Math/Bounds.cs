// Stand-in for Unity's UnityEngine.Bounds: an axis-aligned box value.
using System;

namespace UnityEngine {
    [Serializable]
    public struct Bounds {
        public Vector3 center, extents;
        public Bounds(Vector3 center, Vector3 size) { this.center = center; extents = size * 0.5f; }

        public Vector3 size { get => extents * 2; set => extents = value * 0.5f; }
        public Vector3 min => center - extents;
        public Vector3 max => center + extents;
        public override string ToString() => $"Center: {center}, Extents: {extents}";
    }
}
