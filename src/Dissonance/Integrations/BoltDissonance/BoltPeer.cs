/*
 * Identifies a Dissonance peer on Bolt: either a remote connection, or, with no connection and
 * isServer set, the host's own client.
 */
using System;
using BoltInternal;
using UdpKit;
using UnityEngine;
using UnityEngine.Networking;

namespace Dissonance.Integrations.BoltDissonance
{
    public struct BoltPeer : IEquatable<BoltPeer>
    {
        public readonly BoltConnection connection;
        public readonly bool isServer;

        public BoltPeer(BoltConnection _connection, bool _isServer)
            : this()
        {
            connection = _connection;
            isServer = _isServer;
        }

        public bool Equals(BoltPeer other)
        {
            // Without a connection, two peers match only when both are flagged isServer; otherwise
            // the connections are compared by reference.
            if (connection == null)
            {
                if (isServer && other.isServer)
                    return true;
                return false;
            }
            return connection == other.connection;
        }
    }
}
