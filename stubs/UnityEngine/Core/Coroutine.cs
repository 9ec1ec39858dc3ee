// Stand-in for Unity's coroutines and yield instructions: stepped by the frame loop on the engine's clock.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.StandIn;

namespace UnityEngine {
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class Coroutine : YieldInstruction {
        internal readonly MonoBehaviour owner;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done, endOfFrame;
        int frame; float time; Coroutine waitFor;

        internal Coroutine(MonoBehaviour owner, IEnumerator e) { this.owner = owner; stack.Push(e); }

        internal bool Ready(bool atEnd) {
            if (done) return false;
            if (endOfFrame) return atEnd;
            if (atEnd) return false;
            if (waitFor != null) return waitFor.done;
            return Time.frameCount >= frame && Time.time >= time;
        }

        internal void Step() {
            endOfFrame = false; waitFor = null;
            while (!done) {
                if (!owner) { done = true; return; }
                var e = stack.Peek();
                bool more;
                try { more = e.MoveNext(); } catch (Exception x) { Debug.LogException(x); done = true; return; }
                if (!more) { stack.Pop(); if (stack.Count == 0) done = true; continue; }
                object y = e.Current;
                if (y is IEnumerator n) { stack.Push(n); continue; }
                frame = Time.frameCount + 1; time = 0;
                if (y is WaitForSeconds w) time = Time.time + w.seconds;
                else if (y is WaitForEndOfFrame) endOfFrame = true;
                else if (y is Coroutine c) { if (!c.done) waitFor = c; else continue; }
                return;
            }
        }
    }
}
