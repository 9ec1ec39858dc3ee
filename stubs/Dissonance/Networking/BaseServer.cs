// Stand-in for Dissonance's BaseServer and ClientInfo: keeps the session's clients and relays voice to those who may hear it.
using System;
using System.Collections.Generic;
using Dissonance.Networking.Client;

namespace Dissonance.Networking.Server {
    public class ClientInfo {
        public string PlayerName { get; }
        public HashSet<string> Tokens { get; }
        public ClientInfo(string playerName, IEnumerable<string> tokens) { PlayerName = playerName; Tokens = new HashSet<string>(tokens); }
    }

    public abstract class BaseServer<TServer, TClient, TPeer>
        where TServer : BaseServer<TServer, TClient, TPeer>
        where TClient : BaseClient<TServer, TClient, TPeer>
        where TPeer : struct, IEquatable<TPeer> {
        readonly List<(TPeer peer, ClientInfo info)> _clients = new List<(TPeer, ClientInfo)>();

        public virtual void Connect() { }
        public virtual void Disconnect() => _clients.Clear();
        public virtual void Update() => ReadMessages();

        protected abstract void ReadMessages();
        protected abstract void SendReliable(TPeer connection, ArraySegment<byte> packet);
        protected abstract void SendUnreliable(TPeer connection, ArraySegment<byte> packet);

        int IndexOf(TPeer peer) => _clients.FindIndex(c => c.peer.Equals(peer));

        protected virtual void AddClient(TPeer peer, ClientInfo client) {
            int i = IndexOf(peer);
            if (i >= 0) _clients[i] = (peer, client); else _clients.Add((peer, client));
            SendPlayers();
        }

        protected void ClientDisconnected(TPeer peer) {
            int i = IndexOf(peer);
            if (i < 0) return;
            _clients.RemoveAt(i);
            SendPlayers();
        }

        // Entry point for bytes from a client; packets from peers that sent no handshake are ignored.
        public void NetworkReceivedPacket(TPeer source, ArraySegment<byte> data) {
            if (!Packet.TryRead(data, out var type, out var f)) return;
            int i = IndexOf(source);
            if (type == PacketType.Handshake && f.Count >= 1) AddClient(source, new ClientInfo(f[0], f.GetRange(1, f.Count - 1)));
            else if (type == PacketType.Tokens && i >= 0) { var t = _clients[i].info.Tokens; t.Clear(); t.UnionWith(f); }
            else if (type == PacketType.Voice && i >= 0 && f.Count >= 2) Relay(_clients[i], f[1]);
        }

        void Relay((TPeer peer, ClientInfo info) from, string token) {
            var packet = Packet.Write(PacketType.Voice, from.info.PlayerName, token);
            foreach (var c in _clients.ToArray())
                if (!c.peer.Equals(from.peer) && (token == "" || c.info.Tokens.Contains(token))) SendUnreliable(c.peer, packet);
        }

        void SendPlayers() {
            var packet = Packet.Write(PacketType.Players, _clients.ConvertAll(c => c.info.PlayerName));
            foreach (var c in _clients.ToArray()) SendReliable(c.peer, packet);
        }
    }
}
