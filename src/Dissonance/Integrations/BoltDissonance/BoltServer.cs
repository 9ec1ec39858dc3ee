/*
 * Server half of the Dissonance transport over Bolt. Replies go through BoltCommsNetwork, which
 * also pushes received packets in, so ReadMessages has nothing to poll. When a client joins, its
 * peer is stored on that connection's PlayerManager, which is where a later disconnect looks it
 * up.
 */
using System;
using BoltInternal;
using Dissonance.Networking;
using Dissonance.Networking.Client;
using Dissonance.Networking.Server;
using UdpKit;
using UnityEngine;

namespace Dissonance.Integrations.BoltDissonance
{
    public class BoltServer : BaseServer<BoltServer, BoltClient, BoltPeer>
    {
        private readonly BoltCommsNetwork _network;

        /// <summary>
        /// BoltCommsNetwork fills this buffer with each packet before calling
        /// NetworkReceivedPacket; a packet stays valid only until the next one arrives, and one
        /// over 1024 bytes throws.
        /// </summary>
        public readonly byte[] _receiveBuffer = new byte[1024];

        public BoltServer(BoltCommsNetwork network)
        {
            _network = network;
        }

        protected override void SendReliable(BoltPeer connection, ArraySegment<byte> packet)
        {
            _network.SendReliablePacketToClient(packet, connection);
        }

        protected override void SendUnreliable(BoltPeer connection, ArraySegment<byte> packet)
        {
            _network.SendUnreliablePacketToClient(packet, connection);
        }

        protected override void ReadMessages()
        {
            
        }




       

        protected override void AddClient(BoltPeer peer, ClientInfo client)
        {
            

            base.AddClient(peer, client);
            PlayerManager pm = Manager.singleton.FindPlayerManagerByConnection(peer.connection);
            pm.dissonancePeer = peer;
        }

        /// <summary>
        /// Reads the peer AddClient stored; a connection that never got a PlayerManager has no
        /// peer to remove.
        /// </summary>
        internal void PlayerDisconnected(BoltConnection conn)
        {
            PlayerManager pm = Manager.singleton.FindPlayerManagerByConnection(conn);
            if (pm != null)
                ClientDisconnected(pm.dissonancePeer);
        }
    }
}
