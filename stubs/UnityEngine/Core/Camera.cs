// Stand-in for Unity's Camera: projection values and screen/world conversion for a camera looking along +z.
using System;

namespace UnityEngine {
    public sealed class Camera : Behaviour {
        public bool orthographic;
        public float orthographicSize = 5f, fieldOfView = 60f;

        public static Camera main {
            get {
                foreach (var g in StandIn.Engine.objects)
                    if (g.CompareTag("MainCamera") && g.activeInHierarchy) { var c = g.GetComponent<Camera>(); if (c != null && c.enabled) return c; }
                return null;
            }
        }
        public float aspect => Screen.width / (float)Screen.height;

        // Half height of the view at distance d in front of the camera.
        float HalfHeight(float d) => orthographic ? orthographicSize : d * (float)Math.Tan(fieldOfView * Math.PI / 360);

        public Vector3 ScreenToWorldPoint(Vector3 p) {
            Vector3 c = transform.position; float hh = HalfHeight(p.z);
            return new Vector3(c.x + (p.x / Screen.width * 2 - 1) * hh * aspect, c.y + (p.y / Screen.height * 2 - 1) * hh, c.z + p.z);
        }
        public Vector3 WorldToScreenPoint(Vector3 p) {
            Vector3 c = transform.position; float d = p.z - c.z, hh = HalfHeight(d);
            return new Vector3(((p.x - c.x) / (hh * aspect) + 1) / 2 * Screen.width, ((p.y - c.y) / hh + 1) / 2 * Screen.height, d);
        }
    }
}
