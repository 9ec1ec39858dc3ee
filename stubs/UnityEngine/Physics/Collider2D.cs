// Stand-in for Unity's 2D colliders: boxes and circles placed by the transform; a box takes the axis-aligned bounds of its rotated box.
using System;

namespace UnityEngine {
    public abstract class Collider2D : Behaviour {
        public Vector2 offset;

        // World shape: a box of half extents Half rounded by Radius around Center.
        internal virtual Vector2 Half => Vector2.zero;
        internal virtual float Radius => 0;
        internal Vector2 Center => transform.TransformPoint(offset);
        public Bounds bounds {
            get {
                Vector2 c = Center, h = Half; float r = Radius;
                return new Bounds(new Vector3(c.x, c.y, transform.position.z), new Vector3(2 * (h.x + r), 2 * (h.y + r), 0));
            }
        }
    }

    public class BoxCollider2D : Collider2D {
        public Vector2 size = Vector2.one;
        internal override Vector2 Half {
            get {
                Vector3 s = transform.lossyScale, x = transform.rotation * new Vector3(size.x * s.x / 2, 0), y = transform.rotation * new Vector3(0, size.y * s.y / 2);
                return new Vector2(Math.Abs(x.x) + Math.Abs(y.x), Math.Abs(x.y) + Math.Abs(y.y));
            }
        }
    }

    public class CircleCollider2D : Collider2D {
        public float radius = 0.5f;
        internal override float Radius {
            get { Vector3 s = transform.lossyScale; return radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y)); }
        }
    }
}
