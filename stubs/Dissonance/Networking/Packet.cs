// Stand-in for Dissonance's wire format: a type byte, then strings each as a 2-byte little-endian length and UTF-8 bytes.
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace Dissonance.Networking {
    public enum PacketType : byte {
        Handshake = 1, // client to server: player name, then its tokens
        Players = 2,   // server to clients: the names of every client in the session
        Tokens = 3,    // client to server: its tokens now
        Voice = 4      // client to server and server to hearers: speaker name, token ("" = global)
    }

    public static class Packet {
        public static ArraySegment<byte> Write(PacketType type, IEnumerable<string> fields) {
            var b = new List<byte> { (byte)type };
            foreach (var f in fields) {
                var s = Encoding.UTF8.GetBytes(f ?? "");
                b.Add((byte)s.Length); b.Add((byte)(s.Length >> 8));
                b.AddRange(s);
            }
            return new ArraySegment<byte>(b.ToArray());
        }
        public static ArraySegment<byte> Write(PacketType type, params string[] fields) => Write(type, (IEnumerable<string>)fields);

        // False (with a warning) for bytes that are not a whole packet.
        public static bool TryRead(ArraySegment<byte> data, out PacketType type, out List<string> fields) {
            type = 0; fields = new List<string>();
            var a = data.Array; int i = data.Offset, end = data.Offset + data.Count;
            if (a == null || data.Count < 1 || a[i] < 1 || a[i] > 4) { Debug.LogWarning("Voice: dropped an unknown packet"); return false; }
            type = (PacketType)a[i++];
            while (i < end) {
                if (i + 2 > end) { Debug.LogWarning("Voice: dropped a broken packet"); return false; }
                int n = a[i] | a[i + 1] << 8; i += 2;
                if (i + n > end) { Debug.LogWarning("Voice: dropped a broken packet"); return false; }
                fields.Add(Encoding.UTF8.GetString(a, i, n)); i += n;
            }
            return true;
        }
    }
}
