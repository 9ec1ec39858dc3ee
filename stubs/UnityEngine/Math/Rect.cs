// Stand-in for Unity's UnityEngine.Rect: a 2D rectangle value.
using System;

namespace UnityEngine {
    [Serializable]
    public struct Rect {
        public float x, y, width, height;
        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
    }
}
