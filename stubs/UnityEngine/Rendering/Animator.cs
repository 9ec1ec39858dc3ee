// Stand-in for Unity's Animator: no animation, the parameters and triggers are kept for reading.
using System;
using System.Collections.Generic;

namespace UnityEngine {
    public class Animator : Behaviour {
        // Every SetTrigger in order (a test may clear it).
        [NonSerialized] public List<string> firedTriggers = new List<string>();
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        readonly Dictionary<string, int> ints = new Dictionary<string, int>();
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();

        public void SetTrigger(string name) { firedTriggers.Add(name); }
        public void SetFloat(string name, float value) { floats[name] = value; }
        public float GetFloat(string name) => floats.TryGetValue(name, out var v) ? v : 0f;
        public void SetInteger(string name, int value) { ints[name] = value; }
        public void SetBool(string name, bool value) { bools[name] = value; }
        public bool GetBool(string name) => bools.TryGetValue(name, out var v) ? v : false;
        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity) { }
    }
}
