// Stand-in for Dissonance's BaseClient: handshake, token updates and voice packets to the server; marks who is heard speaking.
using System;
using System.Collections.Generic;
using Dissonance.Networking.Server;

namespace Dissonance.Networking.Client {
    public abstract class BaseClient<TServer, TClient, TPeer>
        where TServer : BaseServer<TServer, TClient, TPeer>
        where TClient : BaseClient<TServer, TClient, TPeer>
        where TPeer : struct, IEquatable<TPeer> {
        readonly BaseCommsNetwork<TServer, TClient, TPeer> _network;
        bool _connected;
        int _sentTokens;

        protected BaseClient(BaseCommsNetwork<TServer, TClient, TPeer> network) {
            _network = network ?? throw new ArgumentNullException(nameof(network));
        }

        public abstract void Connect();

        public virtual void Disconnect() {
            _connected = false;
            var comms = _network.Comms;
            if (comms) comms.SetPlayers(new List<string>());
        }

        // Called by the integration once it can send: introduces this player to the server.
        protected void Connected() {
            if (_connected) return;
            var comms = _network.Comms;
            if (!comms) throw Log.CreatePossibleBugException("no DissonanceComms for the network", "client-connected");
            _connected = true;
            _sentTokens = comms.tokenVersion;
            var fields = new List<string> { comms.LocalPlayerName };
            fields.AddRange(comms.Tokens);
            SendReliable(Packet.Write(PacketType.Handshake, fields));
        }

        public virtual void Update() {
            ReadMessages();
            var comms = _network.Comms;
            if (!_connected || !comms) return;
            if (_sentTokens != comms.tokenVersion) {
                _sentTokens = comms.tokenVersion;
                SendReliable(Packet.Write(PacketType.Tokens, comms.Tokens));
            }
            foreach (var t in comms.transmitting) {
                SendUnreliable(Packet.Write(PacketType.Voice, comms.LocalPlayerName, t.token ?? ""));
                comms.Heard(comms.LocalPlayerName);
            }
            comms.ExpireSpeech();
        }

        protected abstract void ReadMessages();
        protected abstract void SendReliable(ArraySegment<byte> packet);
        protected abstract void SendUnreliable(ArraySegment<byte> packet);

        // Entry point for bytes from the server.
        public void NetworkReceivedPacket(ArraySegment<byte> data) {
            var comms = _network.Comms;
            if (!comms || !Packet.TryRead(data, out var type, out var f)) return;
            if (type == PacketType.Players) comms.SetPlayers(f);
            else if (type == PacketType.Voice && f.Count >= 1 && f[0] != comms.LocalPlayerName) comms.Heard(f[0]);
        }
    }
}
