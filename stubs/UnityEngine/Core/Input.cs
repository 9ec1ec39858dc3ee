// Stand-in for Unity's Input: keys, mouse buttons and pointer set by the stand-in's Engine.Press/Release/mousePosition.
using System.Collections.Generic;
using UnityEngine.StandIn;

namespace UnityEngine {
    public static class Input {
        internal static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();

        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        public static bool GetKeyUp(KeyCode key) => up.Contains(key);
        public static bool anyKeyDown => down.Count > 0;
        public static Vector3 mousePosition => Engine.mousePosition;

        /// <summary>
        /// Gives the same -1, 0 or 1 as GetAxisRaw with no smoothing, unlike Unity, whose GetAxis
        /// eases toward the pressed value over several frames.
        /// </summary>
        public static float GetAxis(string axisName) => GetAxisRaw(axisName);
        public static float GetAxisRaw(string axisName) {
            foreach (var a in Settings.axes) {
                if (a.name != axisName) continue;
                float v = 0;
                if (GetKey(a.positive) || GetKey(a.altPositive)) v += 1;
                if (GetKey(a.negative) || GetKey(a.altNegative)) v -= 1;
                return v;
            }
            throw new System.ArgumentException("Input Axis " + axisName + " is not setup.");
        }
    }
}
