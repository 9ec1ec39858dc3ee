/*
 * Carries Dissonance voice traffic over a Bolt session. Once Bolt is running and the local player
 * exists, Update starts Dissonance as server or client. Outgoing packets then go out as Bolt byte
 * streams (unreliable) or reliable-ordered events (reliable), and incoming ones are copied into
 * the receiving side's buffer. On the host, traffic between its own client and server is looped
 * back in memory instead of being sent. A static singleton lets other code reach this instance.
 */
using System;
using BoltInternal;
using Dissonance.Networking;
using UdpKit;
using UnityEngine;
using UnityEngine.Events;
using Random = System.Random;

namespace Dissonance.Integrations.BoltDissonance
{
    
        public class BoltCommsNetwork
        : BaseCommsNetwork<BoltServer, BoltClient, BoltPeer>
    {
        public static BoltCommsNetwork singleton;
        public VoiceBroadcastTrigger globalBroadcast;
        public VoiceBroadcastTrigger[] teamBroadcasts;
        protected override BoltServer CreateServer()
        {

            return new BoltServer(this);
        }

        protected override BoltClient CreateClient()
        {
            return new BoltClient(this);
        }

        /// <summary>
        /// True from Initialize until Update has started the session; _t counts the seconds spent
        /// waiting while Bolt runs and the local player exists.
        /// </summary>
        bool _connecting;
        float _t;
        protected override void Initialize()
        {
            // A duplicate logs an error and is not made the singleton, but it still goes on to
            // start a session below.
            if (singleton != null) Debug.LogError("Duplicate BoltCommsNetwork");
            else
            {
                singleton = this;
                DontDestroyOnLoad(gameObject);
            }

            _connecting = true;
        }

        protected override void Update()
        {
            base.Update();

            if (_connecting)
            {
                if (BoltNetwork.isRunning && PlayerManager.my != null)
                {
                    _t += Time.deltaTime;
                    // Time adds up only on frames where both conditions hold, so the start happens
                    // on the first such frame after 0.3 s of them.
                    if (_t > 0.3f)
                    {
                        if (BoltNetwork.isServer)
                            InitializeAsServer();
                        else
                            InitializeAsClient();
                        
                        _connecting = false;
                        
                    }
                }
            }
        }

        #region packet translation
        /// <summary>
        /// Copies msg into the segment's array at its offset and returns a segment of msg's length.
        /// For example, a 200-byte msg copied into a fresh 1024-byte buffer gives (buffer, 0, 200);
        /// a msg longer than the segment throws.
        /// </summary>
        internal ArraySegment<byte> CopyToArraySegment(byte[] msg, ArraySegment<byte> segment)
        {
            if (msg.Length > segment.Count)
                throw Log.CreatePossibleBugException("receive buffer is too small", "A7387195-BF3D-4796-A362-6C64BB546445");

            for (int i = 0; i < msg.Length; i++)
                segment.Array[segment.Offset + i] = msg[i];

            return new ArraySegment<byte>(segment.Array, segment.Offset, msg.Length);
        }
        internal void UnreliablePacketReceived(BoltConnection connection, byte[] data)
        {
            PacketReceived(connection,data);
        }

        internal void ReliablePacketReceived(BoltConnection connection, byte[] data)
        {
            PacketReceived(connection, data);

        }

        /// <summary>
        /// Reliable and unreliable arrivals take this same path. On the host, a fresh peer with
        /// isServer false is made for each packet; it still matches earlier peers because BoltPeer
        /// equality compares connections.
        /// </summary>
        void PacketReceived(BoltConnection connection, byte[] data)
        {
            if (BoltNetwork.isServer)
            {
                Server.NetworkReceivedPacket(CreateBoltPeerWithConnection(connection), CopyToArraySegment(data, new ArraySegment<byte>(Server._receiveBuffer)));
            }
            else
            {
                Client.NetworkReceivedPacket(CopyToArraySegment(data, new ArraySegment<byte>(Client._receiveBuffer)));
            }
        }

        internal void SendReliablePacketToServer(ArraySegment<byte> packet)
        {
            if (BoltNetwork.isServer)
            {
                // This is the host's own client, so the packet is delivered straight to the local
                // server as the server-flagged peer, with no network send.
                Server.NetworkReceivedPacket(new BoltPeer(null, true), packet);
            }
            else
            {
                SendReliablePacket(packet, BoltNetwork.server);
            }
        }


        internal void SendUnreliablePacketToServer(ArraySegment<byte> packet)
        {
            if (BoltNetwork.isServer)
            {
                Server.NetworkReceivedPacket(new BoltPeer(null, true), packet);
            }
            else
            {
                SendUnreliablePacket(packet, BoltNetwork.server);
            }
        }

        internal void SendReliablePacketToClient(ArraySegment<byte> packet, BoltPeer peer)
        {
            // isServer marks the host's own client, so the packet is looped back into the local
            // client instead of being sent.
            if (peer.isServer)
            {
                Client.NetworkReceivedPacket(packet);
            }
            else
            {
                SendReliablePacket(packet, peer.connection);
            }
        }

        internal void SendUnreliablePacketToClient(ArraySegment<byte> packet, BoltPeer peer)
        {
            if (peer.isServer)
            {
                Client.NetworkReceivedPacket(packet);
            }
            else
            {
                SendUnreliablePacket(packet, peer.connection);
            }
        }

       
        void SendUnreliablePacket(ArraySegment<byte> packet, BoltConnection connection)
        {

            // Bolt takes a whole array, so the segment is copied out first.
            connection.StreamBytes(DissonanceBoltGlobalBehaviour.voiceChannel, ArraySegmentToArray(packet));
        }

        void SendReliablePacket(ArraySegment<byte> packet, BoltConnection connection)
        {

            // Reliable packets ride a reliable-ordered Bolt event whose token carries a copy of
            // the bytes.
            DissonanceEvents evnt = DissonanceEvents.Create(connection, Bolt.ReliabilityModes.ReliableOrdered);


            DissonanceBoltDataToken dissonanceToken = new DissonanceBoltDataToken();


            dissonanceToken.data = ArraySegmentToArray(packet);
            evnt.DissonanceDataToken = dissonanceToken;
            evnt.Send();
        }
        public void SetTeamBroadcastEnabled(bool v)
        {
            for (int i = 0; i < teamBroadcasts.Length; i++)
            {
                teamBroadcasts[i].enabled = v;
            }
        }
        byte[] ArraySegmentToArray(ArraySegment<byte> segment)
        {
            var buffer = new byte[segment.Count];
            for (int i = 0; i < buffer.Length; i++)
                buffer[i] = segment.Array[segment.Offset + i];
            return buffer;
        }

        BoltPeer CreateBoltPeerWithConnection(BoltConnection conn)
        {
            return new BoltPeer(conn, false);
        }


        #endregion

        internal void Server_PlayerDisconected(BoltConnection connection)
        {
            Server.PlayerDisconnected(connection);
        }
    }
}
