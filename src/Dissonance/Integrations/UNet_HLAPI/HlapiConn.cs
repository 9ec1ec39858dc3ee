/*
 * Wraps a UNet NetworkConnection in a value type whose equality compares the wrapped connections.
 */
using System;
using UnityEngine.Networking;
namespace Dissonance.Integrations.UNet_HLAPI
{
    public struct HlapiConn
        : IEquatable<HlapiConn>
    {
        public readonly NetworkConnection Connection;
        public HlapiConn(NetworkConnection connection)
        {
            Connection = connection;
        }

        public bool Equals(HlapiConn other)
        {
            // The null check comes first so Equals is never called on a null connection, and two
            // null connections count as equal.
            if (Connection == null)
                return other.Connection == null;
            return Connection.Equals(other.Connection);
        }
    }
}
