// Stand-in for Unity's 2D colliders: axis-aligned boxes and circles placed by the transform (rotation ignored).
using System;

namespace UnityEngine {
    public abstract class Collider2D : Behaviour {
        public Vector2 offset;

        // World shape: a box of half extents Half rounded by Radius around Center.
        internal virtual Vector2 Half => Vector2.zero;
        internal virtual float Radius => 0;
        internal Vector2 Center {
            get { Vector3 p = transform.position, s = transform.lossyScale; return new Vector2(p.x + offset.x * s.x, p.y + offset.y * s.y); }
        }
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
            get { Vector3 s = transform.lossyScale; return new Vector2(Math.Abs(size.x * s.x) / 2, Math.Abs(size.y * s.y) / 2); }
        }
    }

    public class CircleCollider2D : Collider2D {
        public float radius = 0.5f;
        internal override float Radius {
            get { Vector3 s = transform.lossyScale; return radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y)); }
        }
    }
}
