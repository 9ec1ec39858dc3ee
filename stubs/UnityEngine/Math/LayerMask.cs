// Stand-in for Unity's UnityEngine.LayerMask: a layer bit mask; layer names come from the project settings.
using System;
using UnityEngine.StandIn;

namespace UnityEngine {
    [Serializable]
    public struct LayerMask {
        [SerializeField] int m_Mask;
        public int value { get => m_Mask; set => m_Mask = value; }
        public static implicit operator int(LayerMask m) => m.m_Mask;
        public static implicit operator LayerMask(int i) => new LayerMask { m_Mask = i };

        public static int NameToLayer(string name) {
            var l = Settings.layers;
            for (int i = 0; l != null && i < l.Length; i++) if (!string.IsNullOrEmpty(l[i]) && l[i] == name) return i;
            return -1;
        }
        public static string LayerToName(int layer) {
            var l = Settings.layers;
            return l != null && layer >= 0 && layer < l.Length ? l[layer] ?? "" : "";
        }
        public static int GetMask(params string[] names) {
            int m = 0;
            foreach (var n in names) { int i = NameToLayer(n); if (i >= 0) m |= 1 << i; }
            return m;
        }
    }
}
