// Stand-in for the remote side of Bolt connections: the loopback that tests and the example drive (stand-in control).
using System;
using System.Collections.Generic;
using UdpKit;

namespace Bolt.StandIn {
    public enum HostAnswer { Accept, Refuse, Fail }

    // What the remote peer behind a connection has received from this peer.
    public class RemotePeer {
        public readonly List<Event> events = new List<Event>();
        public readonly List<UdpStreamData> streams = new List<UdpStreamData>();
        public readonly List<Command> commands = new List<Command>();
        public readonly HashSet<BoltEntity> scope = new HashSet<BoltEntity>();
        public readonly Dictionary<BoltEntity, IProtocolToken> control = new Dictionary<BoltEntity, IProtocolToken>();
        public IProtocolToken connectToken, acceptToken, controlLostToken, disconnectToken, sceneToken;
        public string scene;
        public bool disconnected;
    }

    // A remote client's connect request and the server's answer.
    public class ConnectAttempt {
        public UdpEndPoint endPoint;
        public IProtocolToken token;
        public BoltConnection connection;
        public bool refused;
        public IProtocolToken refuseToken;
        internal bool requesting;
    }

    public static class Loopback {
        // How the remote host answers this client's Connect, and the token it answers with.
        public static HostAnswer answer;
        public static IProtocolToken answerToken;
        // The scene the remote host has loaded (HostScene), which this client loads once accepted.
        public static string hostScene;
        public static IProtocolToken hostSceneToken;
        internal static readonly List<UdpSession> sessions = new List<UdpSession>();
        internal static readonly List<ConnectAttempt> pending = new List<ConnectAttempt>();
        static int clients;
        static Loopback() { BoltRuntime.Init(); } // so that Engine.Reset clears this state too

        internal static void Clear() {
            answer = HostAnswer.Accept; answerToken = hostSceneToken = null; hostScene = null; clients = 0;
            sessions.Clear(); pending.Clear();
        }

        public static RemotePeer Remote(BoltConnection connection) { return connection.remote; }
        public static void SetPing(BoltConnection connection, float seconds) { connection.PingAliased = seconds; }

        // --- remote clients of the running server ---

        // ConnectRequest on the server; an Accept (now or later) raises Connected.
        public static ConnectAttempt Connect(IProtocolToken connectToken, string address = null) {
            if (!BoltNetwork.isServer || BoltNetwork.IsSinglePlayer) throw new InvalidOperationException("The loopback client needs a running server");
            var a = new ConnectAttempt {
                endPoint = address == null ? new UdpEndPoint(UdpIPv4Address.Localhost, (ushort)(5000 + ++clients)) : UdpEndPoint.Parse(address),
                token = BoltRuntime.Cross(connectToken),
            };
            pending.Add(a);
            a.requesting = true;
            BoltRuntime.Raise(l => l.ConnectRequest(a.endPoint, a.token));
            a.requesting = false;
            if (a.connection != null) BoltRuntime.Connected(a.connection);
            return a;
        }

        // An event sent by that peer (RaisedBy = connection); also what the host sends when this peer is a client.
        public static void Raise(BoltConnection connection, Event evnt) {
            if (!BoltRuntime.connections.Contains(connection)) throw new InvalidOperationException("Not connected: " + connection);
            BoltRuntime.Send(evnt.Copy(), connection);
        }

        // Input for an entity that connection controls; the owner executes it on the next tick.
        public static void QueueInput(BoltConnection connection, BoltEntity entity, INetworkCommandData input) {
            if (entity.controller != connection) throw new InvalidOperationException(connection + " does not control " + entity.name);
            BoltRuntime.CrossFields(input);
            entity.commands.Enqueue(input.RootCommand);
        }

        public static void Stream(BoltConnection connection, UdpChannelName channel, byte[] data) {
            var d = new UdpStreamData { Channel = channel, Data = (byte[])data.Clone() };
            BoltRuntime.Raise(l => l.StreamDataReceived(connection, d));
        }

        public static void Disconnect(BoltConnection connection, IProtocolToken token = null) {
            BoltRuntime.Disconnect(connection, token, true);
        }

        public static void SceneLoaded(BoltConnection connection) {
            BoltRuntime.Raise(l => l.SceneLoadRemoteDone(connection));
        }

        // --- the remote host when this peer is a client ---

        public static UdpSession AddSession(string hostName, IProtocolToken hostToken, int current, int max, string address) {
            var s = new UdpSession { HostName = hostName, token = hostToken, ConnectionsCurrent = current, ConnectionsMax = max, WanEndPoint = UdpEndPoint.Parse(address) };
            sessions.Add(s);
            return s;
        }

        // The host loads a scene: this client follows at once when connected, otherwise once accepted.
        public static void HostScene(string name, IProtocolToken token = null) {
            hostScene = name;
            hostSceneToken = token;
            var server = BoltNetwork.server;
            if (server == null) return;
            server.remote.scene = name;
            server.remote.sceneToken = token;
            BoltRuntime.Load(name, BoltRuntime.Cross(token));
        }

        // An entity the host owns and scopes to this client: a proxy with the host's state, optionally controlled here.
        public static BoltEntity HostEntity(PrefabId prefab, IProtocolToken attachToken, bool control = false, IProtocolToken controlToken = null, params (string property, object value)[] state) {
            if (BoltNetwork.server == null) throw new InvalidOperationException("The loopback host needs a connected client");
            var p = UnityEngine.Resources.Load<UnityEngine.GameObject>(prefab.path)?.GetComponent<BoltEntity>() ?? throw new ArgumentException("No Bolt prefab at Resources/" + prefab.path);
            var e = UnityEngine.Object.Instantiate(p.gameObject, p.transform.position, p.transform.rotation).GetComponent<BoltEntity>();
            BoltRuntime.Attach(e, BoltRuntime.Cross(attachToken), false, state);
            if (control && e.isAttached) {
                e.hasControl = true;
                e.controlGainedToken = BoltRuntime.Cross(controlToken);
                e.Each(b => b.ControlGained());
            }
            return e;
        }

        // The host changes a property of an entity's state (the game's state class property of that name).
        public static void HostState(BoltEntity entity, string property, object value) {
            if (entity.isOwner) throw new InvalidOperationException(entity.name + " is owned here");
            BoltRuntime.SetState(entity, property, value);
        }

        public static void HostDestroy(BoltEntity entity) {
            if (entity.isOwner) throw new InvalidOperationException(entity.name + " is owned here");
            BoltRuntime.Detach(entity);
            UnityEngine.Object.Destroy(entity.gameObject);
        }

        public static void HostDisconnect(IProtocolToken token = null) { Disconnect(BoltNetwork.server, token); }
    }
}
