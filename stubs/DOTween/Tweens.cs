// Stand-in for DOTween's core: tweens and sequences, run on the engine's frame time by one hidden updater.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.StandIn;

namespace DG.Tweening {
    public enum LoopType { Restart, Yoyo, Incremental }

    public static class DOTween {
        internal static readonly List<Tween> running = new List<Tween>();
        static TweenRunner runner;
        static DOTween() { Engine.OnReset += () => { running.Clear(); runner = null; }; }

        public static Sequence Sequence() => new Sequence();

        // A new tween plays from the next frame, unless a sequence takes it.
        internal static void Add(Tween t) {
            running.Add(t);
            if (runner) return;
            var go = new GameObject("[DOTween]");
            UnityEngine.Object.DontDestroyOnLoad(go);
            runner = go.AddComponent<TweenRunner>();
        }
        internal static void Step(float dt) {
            foreach (var t in running.ToArray()) if (!t.Advance(dt)) running.Remove(t);
        }
    }

    class TweenRunner : MonoBehaviour {
        void Update() => DOTween.Step(Time.deltaTime);
    }

    public abstract class Tween {
        internal float duration, elapsed;
        internal int loops = 1;
        internal LoopType loopType;
        internal bool relative, started;
        internal UnityEngine.Object target;

        protected Tween() { DOTween.Add(this); }

        internal float Full => duration <= 0 ? 0 : loops < 0 ? float.PositiveInfinity : duration * loops;
        public float Duration(bool includeLoops = true) => includeLoops ? Full : duration;

        // False once finished, or when its target was destroyed.
        internal bool Advance(float dt) {
            if ((object)target != null && !target) return false;
            elapsed += dt;
            Goto(elapsed);
            return elapsed < Full;
        }
        internal void Goto(float time) {
            int loop = 0; float pos = duration;
            if (time >= Full) loop = Math.Max(loops, 1) - 1;
            else { loop = (int)(time / duration); pos = time - loop * duration; }
            if (loopType == LoopType.Yoyo && (loop & 1) == 1) pos = duration - pos;
            Apply(pos, loopType == LoopType.Incremental ? loop : 0);
        }
        internal abstract void Apply(float pos, int increments);
    }

    // Moves a value (up to three floats) linearly from where it is at its start to the end value.
    public class Tweener : Tween {
        readonly Func<Vector3> get;
        readonly Action<Vector3> set;
        Vector3 from, to;

        internal Tweener(UnityEngine.Object target, Func<Vector3> get, Action<Vector3> set, Vector3 end, float duration) {
            this.target = target; this.get = get; this.set = set; to = end; this.duration = duration;
        }
        internal override void Apply(float pos, int increments) {
            if (!started) { started = true; from = get(); if (relative) to += from; }
            // Progress is linear here, unlike DOTween, whose default ease is OutQuad.
            float e = duration > 0 ? pos / duration : 1;
            set(from + (to - from) * (e + increments));
        }
    }

    public sealed class Sequence : Tween {
        readonly List<(float at, Tween t)> items = new List<(float, Tween)>();
        float lastAt;

        internal Sequence() { }

        public Sequence Append(Tween t) => Insert(duration, t);
        public Sequence Join(Tween t) => Insert(lastAt, t);
        public Sequence Insert(float atPosition, Tween t) {
            DOTween.running.Remove(t);
            items.Add((atPosition, t));
            lastAt = atPosition;
            duration = Math.Max(duration, atPosition + t.Full);
            return this;
        }
        // Children start when the sequence reaches them; started ones follow it backwards too.
        internal override void Apply(float pos, int increments) {
            started = true;
            foreach (var (at, t) in items)
                if (pos >= at || t.started) t.Goto(Mathf.Clamp(pos - at, 0, t.Full));
        }
    }

    public static class TweenSettingsExtensions {
        public static T SetRelative<T>(this T t) where T : Tween { t.relative = true; return t; }
        public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween {
            t.loops = loops == 0 ? 1 : loops; t.loopType = loopType; return t;
        }
    }
}
