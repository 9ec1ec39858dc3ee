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
    }
}
