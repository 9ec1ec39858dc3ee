/*
 * Client half of the Dissonance transport over Bolt: outgoing packets are handed to
 * BoltCommsNetwork, and incoming ones are pushed in by it, so ReadMessages has nothing to poll.
 */
using System;
using BoltInternal;
using Dissonance.Networking;
using Dissonance.Networking.Client;
using UdpKit;
using UnityEngine;

namespace Dissonance.Integrations.BoltDissonance
{
    public class BoltClient 
        : BaseClient<BoltServer, BoltClient, BoltPeer>
    {
        private readonly BoltCommsNetwork _network;
        /// <summary>
        /// BoltCommsNetwork copies each received packet here before passing it on, so a packet
        /// stays readable only until the next one arrives; a packet longer than 1024 bytes throws.
        /// </summary>
        public readonly byte[] _receiveBuffer = new byte[1024];

        public BoltClient(BoltCommsNetwork network):base(network)
        {
            _network = network;
          
        }

        public override void Connect()
        {
            Connected();
        }

       
        public override void Disconnect()
        {
            base.Disconnect();
           
        }


        


        protected override void ReadMessages()
        {
            
        }
        protected override void SendReliable(ArraySegment<byte> packet)
        {
            _network.SendReliablePacketToServer(packet);
        }

        protected override void SendUnreliable(ArraySegment<byte> packet)
        {
            _network.SendUnreliablePacketToServer(packet);
        }
    }
}
