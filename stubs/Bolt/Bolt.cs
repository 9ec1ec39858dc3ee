// Stand-in for Bolt's public types: tokens, states, events, commands, entity behaviours and ids.
using System;
using System.Collections.Generic;
using UdpKit;
using UnityEngine;

namespace Bolt {
    public interface IProtocolToken {
        void Write(UdpPacket packet);
        void Read(UdpPacket packet);
    }

    public delegate void AddCallback(Action callback);
    public delegate void PropertyCallbackSimple();

    public enum GlobalTargets { Everyone, Others, OnlyServer, AllClients, OnlySelf }
    public enum EntityTargets { Everyone, EveryoneExceptOwner, EveryoneExceptController, OnlyController, OnlyOwner, OnlySelf, EveryoneExceptOwnerAndController }
    public enum ReliabilityModes { Unreliable, ReliableOrdered }

    public interface IState {
        void AddCallback(string path, PropertyCallbackSimple callback);
        void RemoveCallback(string path, PropertyCallbackSimple callback);
        void SetAnimator(Animator animator);
    }

    // Base of the game's state classes: properties by name, change callbacks, animator parameters.
    public abstract class NetworkState : IState {
        readonly Dictionary<string, object> values = new Dictionary<string, object>();
        readonly Dictionary<string, List<PropertyCallbackSimple>> callbacks = new Dictionary<string, List<PropertyCallbackSimple>>();
        Animator animator;
        public BoltEntity entity { get; internal set; }

        public void AddCallback(string path, PropertyCallbackSimple callback) {
            if (!callbacks.TryGetValue(path, out var l)) callbacks[path] = l = new List<PropertyCallbackSimple>();
            l.Add(callback);
        }
        public void RemoveCallback(string path, PropertyCallbackSimple callback) {
            if (callbacks.TryGetValue(path, out var l)) l.Remove(callback);
        }
        public void SetAnimator(Animator animator) { this.animator = animator; }

        protected T Get<T>(string property) { return values.TryGetValue(property, out var v) ? (T)v : default(T); }

        protected void Set<T>(string property, T value) {
            T old = Get<T>(property);
            values[property] = value;
            if (EqualityComparer<T>.Default.Equals(old, value)) return;
            if (animator != null) {
                if (value is bool b) animator.SetBool(property, b);
                else if (value is int i) animator.SetInteger(property, i);
                else if (value is float f) animator.SetFloat(property, f);
            }
            if (callbacks.TryGetValue(property, out var l))
                foreach (var cb in l.ToArray()) BoltRuntime.Try(() => cb());
        }

        protected void FireTrigger(string name, Action handler) {
            if (handler != null) BoltRuntime.Try(handler);
            if (animator != null) animator.SetTrigger(name);
        }
    }

    public abstract class Event {
        internal int kind; // 0 global, 1 connection, 2 entity
        internal GlobalTargets globalTargets;
        internal BoltConnection connection;
        internal BoltEntity entity;
        internal EntityTargets entityTargets;
        /// <summary>
        /// Send never reads this field: every copy is queued for its targets, so no event is lost
        /// here, whereas Bolt may drop events that are sent unreliably.
        /// </summary>
        internal ReliabilityModes reliability;

        public BoltConnection RaisedBy { get; internal set; }
        public bool FromSelf { get; internal set; }

        protected static T Create<T>(GlobalTargets targets, ReliabilityModes reliability) where T : Event, new() {
            return new T { kind = 0, globalTargets = targets, reliability = reliability };
        }
        protected static T Create<T>(BoltConnection connection, ReliabilityModes reliability) where T : Event, new() {
            return new T { kind = 1, connection = connection, reliability = reliability };
        }
        protected static T Create<T>(BoltEntity entity, EntityTargets targets) where T : Event, new() {
            return new T { kind = 2, entity = entity, entityTargets = targets, reliability = ReliabilityModes.ReliableOrdered };
        }

        public void Send() {
            if (!BoltNetwork.isRunning) { Debug.LogWarning("Bolt is not running: " + GetType().Name + " not sent"); return; }
            BoltRuntime.Send(this, null);
        }

        // The copy a peer receives: token fields go through a packet.
        internal Event Copy() {
            var e = (Event)MemberwiseClone();
            e.RaisedBy = null;
            e.FromSelf = false;
            BoltRuntime.CrossFields(e);
            return e;
        }
    }

    public interface INetworkCommandData {
        Command RootCommand { get; }
    }

    public abstract class Command {
        public bool IsFirstExecution { get; internal set; }
        public int ServerFrame { get; internal set; }
    }

    public abstract class EntityBehaviour : MonoBehaviour {
        BoltEntity _entity;
        public BoltEntity entity { get { return _entity ? _entity : (_entity = GetComponent<BoltEntity>()); } }

        public virtual void Attached() { }
        public virtual void SimulateOwner() { }
        public virtual void SimulateController() { }
        public virtual void ControlGained() { }
        public virtual void ControlLost() { }
        public virtual void ExecuteCommand(Command command, bool resetState) { }

        internal virtual Type StateType { get { return null; } }
        internal virtual void SetState(IState s) { }
    }

    public abstract class EntityBehaviour<TState> : EntityBehaviour where TState : IState {
        public TState state { get; private set; }
        internal override Type StateType { get { return typeof(TState); } }
        internal override void SetState(IState s) { state = (TState)s; }
    }

    public struct PrefabId {
        internal readonly int value;
        internal readonly string path;
        public PrefabId(int value, string resourcePath) { this.value = value; path = resourcePath; }
        public override string ToString() { return "[PrefabId " + value + " " + path + "]"; }
    }

    public struct NetworkId : IEquatable<NetworkId> {
        public readonly ulong PackedValue;
        internal NetworkId(ulong packed) { PackedValue = packed; }
        public bool Equals(NetworkId o) { return o.PackedValue == PackedValue; }
        public override bool Equals(object o) { return o is NetworkId n && Equals(n); }
        public override int GetHashCode() { return PackedValue.GetHashCode(); }
        public static bool operator ==(NetworkId a, NetworkId b) { return a.PackedValue == b.PackedValue; }
        public static bool operator !=(NetworkId a, NetworkId b) { return a.PackedValue != b.PackedValue; }
        public override string ToString() { return "[NetworkId " + PackedValue + "]"; }
    }
}

namespace Bolt.Matchmaking {
    public static class BoltMatchmaking {
        // The session this server advertises (SetHostInfo), or null.
        public static UdpSession CurrentSession {
            get {
                var s = BoltRuntime.hosted;
                if (s != null) s.ConnectionsCurrent = BoltRuntime.connections.Count;
                return s;
            }
        }
    }
}
