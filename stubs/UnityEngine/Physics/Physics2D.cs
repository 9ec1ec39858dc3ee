// Stand-in for Unity's Physics2D queries: swept box/circle/ray casts and overlaps against the colliders' axis-aligned shapes, no simulation.
using System;
using System.Collections.Generic;
using UnityEngine.StandIn;

namespace UnityEngine {
    public struct RaycastHit2D {
        public Collider2D collider;
        public Vector2 point, normal, centroid;
        public float distance, fraction;
        public Transform transform => collider != null ? collider.transform : null;
        public static implicit operator bool(RaycastHit2D h) => h.collider != null;
    }

    public static class Physics2D {
        public const int DefaultRaycastLayers = ~(1 << 2);
        static Vector2? g;
        static Physics2D() { Engine.OnReset += () => g = null; }

        public static Vector2 gravity {
            get { var s = Settings.gravity; return g ??= s != null && s.Length >= 2 ? new Vector2(s[0], s[1]) : new Vector2(0, -9.81f); }
            set => g = value;
        }

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) =>
            First(Cast(origin, Vector2.zero, 0, direction, distance, layerMask));
        public static RaycastHit2D Linecast(Vector2 start, Vector2 end, int layerMask = DefaultRaycastLayers) =>
            Raycast(start, end - start, (end - start).magnitude, layerMask);
        public static RaycastHit2D BoxCast(Vector2 origin, Vector2 size, float angle, Vector2 direction, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) =>
            First(BoxCastAll(origin, size, angle, direction, distance, layerMask));
        /// <summary>
        /// The angle argument is never used, so the query box stays axis-aligned, while Unity
        /// rotates the box by angle degrees; OverlapBox and OverlapBoxAll pass through here and
        /// ignore their angle the same way.
        /// </summary>
        public static RaycastHit2D[] BoxCastAll(Vector2 origin, Vector2 size, float angle, Vector2 direction, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) =>
            Cast(origin, new Vector2(Math.Abs(size.x), Math.Abs(size.y)) / 2, 0, direction, distance, layerMask);
        public static RaycastHit2D CircleCast(Vector2 origin, float radius, Vector2 direction, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) =>
            First(CircleCastAll(origin, radius, direction, distance, layerMask));
        public static RaycastHit2D[] CircleCastAll(Vector2 origin, float radius, Vector2 direction, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) =>
            Cast(origin, Vector2.zero, radius, direction, distance, layerMask);

        public static Collider2D OverlapBox(Vector2 point, Vector2 size, float angle, int layerMask = DefaultRaycastLayers) {
            var a = OverlapBoxAll(point, size, angle, layerMask); return a.Length > 0 ? a[0] : null;
        }
        public static Collider2D[] OverlapBoxAll(Vector2 point, Vector2 size, float angle, int layerMask = DefaultRaycastLayers) =>
            Colliders(BoxCastAll(point, size, angle, Vector2.zero, 0, layerMask));
        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask = DefaultRaycastLayers) =>
            Colliders(CircleCastAll(point, radius, Vector2.zero, 0, layerMask));

        static RaycastHit2D First(RaycastHit2D[] hits) => hits.Length > 0 ? hits[0] : default;
        static Collider2D[] Colliders(RaycastHit2D[] hits) => Array.ConvertAll(hits, h => h.collider);

        // Sweeps the point o (query box of half extents hq rounded by rq) along dir, against each collider's
        // Minkowski sum with the query. A start inside a collider hits at distance 0 with normal -dir.
        static RaycastHit2D[] Cast(Vector2 o, Vector2 hq, float rq, Vector2 dir, float dist, int mask) {
            if (dist < 0) { dir = -dir; dist = -dist; }
            float len = dir.magnitude;
            if (len > 1e-9f) dir /= len; else { dir = Vector2.zero; dist = 0; }
            bool sweep = dist > 0;
            var hits = new List<RaycastHit2D>();
            foreach (var c in Object.FindObjectsOfType<Collider2D>()) { // enabled colliders on active objects
                if ((mask & (1 << c.gameObject.layer)) == 0) continue;
                Vector2 cc = c.Center, hc = c.Half, p = o - cc, H = hq + hc;
                float rc = c.Radius, R = rq + rc, dx = Math.Max(Math.Abs(p.x) - H.x, 0), dy = Math.Max(Math.Abs(p.y) - H.y, 0);
                bool inside = R > 0 ? dx * dx + dy * dy < R * R : Math.Abs(p.x) < H.x && Math.Abs(p.y) < H.y;
                var h = new RaycastHit2D { collider = c, point = o, centroid = o, normal = -dir };
                if (!inside && !(!sweep && dx * dx + dy * dy <= R * R)) {
                    if (!sweep) continue;
                    float t = float.PositiveInfinity; Vector2 n = default;
                    Slab(p, dir, new Vector2(H.x + R, H.y), ref t, ref n);
                    if (R > 0) {
                        Slab(p, dir, new Vector2(H.x, H.y + R), ref t, ref n);
                        for (int i = 0; i < 4; i++) Round(p, dir, new Vector2(i < 2 ? -H.x : H.x, i % 2 == 0 ? -H.y : H.y), R, ref t, ref n);
                    }
                    if (t > dist) continue;
                    Vector2 cen = o + dir * t;
                    t = Math.Max(t, 0f); h.distance = t; h.fraction = t / dist; h.normal = n; h.centroid = cen;
                    if (n.x == 0 || n.y == 0) // face contact: middle of the touching part of both faces
                        h.point = new Vector2(n.x != 0 ? cc.x + n.x * (hc.x + rc) : Mid(cen.x, hq.x, cc.x, hc.x),
                                              n.y != 0 ? cc.y + n.y * (hc.y + rc) : Mid(cen.y, hq.y, cc.y, hc.y));
                    else // rounded corner contact
                        h.point = cc + new Vector2(Math.Sign(cen.x - cc.x) * hc.x, Math.Sign(cen.y - cc.y) * hc.y) + n * rc;
                }
                hits.Add(h);
            }
            hits.Sort((a, b) => a.distance.CompareTo(b.distance));
            return hits.ToArray();
        }

        static float At(Vector2 v, int a) => a == 0 ? v.x : v.y;
        static float Mid(float a, float ha, float b, float hb) => (Math.Max(a - ha, b - hb) + Math.Min(a + ha, b + hb)) / 2;

        // Entry of the ray p + t*d into the box of half extents h; keeps the earliest one.
        static void Slab(Vector2 p, Vector2 d, Vector2 h, ref float best, ref Vector2 bn) {
            float tin = float.NegativeInfinity, tout = float.PositiveInfinity; Vector2 n = default;
            for (int a = 0; a < 2; a++) {
                float pa = At(p, a), da = At(d, a), ha = At(h, a);
                if (da == 0) { if (pa <= -ha || pa >= ha) return; continue; }
                float t1 = (-ha - pa) / da, t2 = (ha - pa) / da;
                if (t1 > t2) (t1, t2) = (t2, t1);
                if (t1 > tin) { tin = t1; n = a == 0 ? new Vector2(-Math.Sign(da), 0) : new Vector2(0, -Math.Sign(da)); }
                tout = Math.Min(tout, t2);
            }
            if (tin >= 0 && tin < tout && tin < best) { best = tin; bn = n; }
        }

        // Entry of the ray into the circle of radius r at c.
        static void Round(Vector2 p, Vector2 d, Vector2 c, float r, ref float best, ref Vector2 bn) {
            Vector2 m = p - c; float b = Vector2.Dot(m, d), disc = b * b - (Vector2.Dot(m, m) - r * r);
            if (disc <= 0) return;
            float t = -b - (float)Math.Sqrt(disc);
            if (t >= 0 && t < best) { best = t; bn = (m + d * t) / r; }
        }
    }
}
