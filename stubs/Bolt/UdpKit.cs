// Stand-in for Bolt's UdpKit: packets, addresses, sessions and stream data, with no socket behind them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

namespace UdpKit {
    // A growable byte buffer read and written at a byte position.
    public class UdpPacket {
        public byte[] Data = new byte[64];
        /// <summary>
        /// Position and Size count bytes here, and WriteBool spends a whole byte, unlike UdpKit's
        /// packet, which is bit-packed and counts its position and size in bits.
        /// </summary>
        public int Position;
        public int Size;

        void Put(byte b) {
            if (Position >= Data.Length) Array.Resize(ref Data, Data.Length * 2);
            Data[Position++] = b;
            if (Position > Size) Size = Position;
        }
        byte Take() {
            if (Position >= Size) throw new IndexOutOfRangeException("Read past the end of the packet");
            return Data[Position++];
        }

        public void WriteByte(byte value) { Put(value); }
        public byte ReadByte() { return Take(); }
        public void WriteBool(bool value) { Put(value ? (byte)1 : (byte)0); }
        public bool ReadBool() { return Take() != 0; }
        public void WriteInt(int value) { for (int i = 0; i < 32; i += 8) Put((byte)(value >> i)); }
        public int ReadInt() { int v = 0; for (int i = 0; i < 32; i += 8) v |= Take() << i; return v; }
        public void WriteString(string value) { WriteByteArrayWithPrefix(Encoding.UTF8.GetBytes(value ?? "")); }
        public string ReadString() { return Encoding.UTF8.GetString(ReadByteArrayWithPrefix()); }
        public void WriteByteArrayWithPrefix(byte[] array) {
            WriteInt(array == null ? 0 : array.Length);
            if (array != null) foreach (var b in array) Put(b);
        }
        public byte[] ReadByteArrayWithPrefix() {
            var a = new byte[ReadInt()];
            for (int i = 0; i < a.Length; i++) a[i] = Take();
            return a;
        }
    }

    public struct UdpIPv4Address : IEquatable<UdpIPv4Address> {
        public readonly uint Packed;
        public UdpIPv4Address(uint packed) { Packed = packed; }
        public static readonly UdpIPv4Address Any = new UdpIPv4Address(0);
        public static readonly UdpIPv4Address Localhost = new UdpIPv4Address(0x7F000001);

        public static UdpIPv4Address Parse(string address) {
            var parts = (address ?? "").Trim().Split('.');
            if (parts.Length != 4) throw new FormatException("Not an IPv4 address: " + address);
            uint p = 0;
            foreach (var s in parts) p = (p << 8) | byte.Parse(s);
            return new UdpIPv4Address(p);
        }
        public bool Equals(UdpIPv4Address o) { return o.Packed == Packed; }
        public override bool Equals(object o) { return o is UdpIPv4Address a && Equals(a); }
        public override int GetHashCode() { return (int)Packed; }
        public static bool operator ==(UdpIPv4Address a, UdpIPv4Address b) { return a.Packed == b.Packed; }
        public static bool operator !=(UdpIPv4Address a, UdpIPv4Address b) { return a.Packed != b.Packed; }
        public override string ToString() { return (Packed >> 24) + "." + ((Packed >> 16) & 255) + "." + ((Packed >> 8) & 255) + "." + (Packed & 255); }
    }

    public struct UdpEndPoint : IEquatable<UdpEndPoint> {
        public readonly UdpIPv4Address Address;
        public readonly ushort Port;
        public UdpEndPoint(UdpIPv4Address address, ushort port) { Address = address; Port = port; }
        public static readonly UdpEndPoint Any = new UdpEndPoint(UdpIPv4Address.Any, 0);

        // "a.b.c.d:port", for the loopback.
        internal static UdpEndPoint Parse(string s) {
            int i = s.LastIndexOf(':');
            return new UdpEndPoint(UdpIPv4Address.Parse(s.Substring(0, i)), ushort.Parse(s.Substring(i + 1)));
        }
        public bool Equals(UdpEndPoint o) { return o.Address == Address && o.Port == Port; }
        public override bool Equals(object o) { return o is UdpEndPoint e && Equals(e); }
        public override int GetHashCode() { return (int)Address.Packed ^ Port; }
        public static bool operator ==(UdpEndPoint a, UdpEndPoint b) { return a.Equals(b); }
        public static bool operator !=(UdpEndPoint a, UdpEndPoint b) { return !a.Equals(b); }
        public override string ToString() { return Address + ":" + Port; }
    }

    // A hosted game as the matchmaking server lists it; the host token is kept as the host gave it.
    public class UdpSession {
        public Guid Id = Guid.NewGuid();
        public string HostName;
        public int ConnectionsCurrent, ConnectionsMax;
        public UdpEndPoint WanEndPoint;
        internal Bolt.IProtocolToken token;
        public override string ToString() { return "[UdpSession " + Id + " " + HostName + " " + WanEndPoint + " " + ConnectionsCurrent + "/" + ConnectionsMax + "]"; }
    }

    public enum UdpChannelMode { Unreliable, Reliable }

    public struct UdpChannelName : IEquatable<UdpChannelName> {
        internal readonly int id;
        internal readonly string name;
        internal UdpChannelName(int id, string name) { this.id = id; this.name = name; }
        public bool Equals(UdpChannelName o) { return o.id == id; }
        public override bool Equals(object o) { return o is UdpChannelName c && Equals(c); }
        public override int GetHashCode() { return id; }
        public override string ToString() { return name; }
    }

    public class UdpStreamData {
        public UdpChannelName Channel;
        public byte[] Data;
    }

    public class Map<TKey, TValue> : IEnumerable<KeyValuePair<TKey, TValue>> {
        readonly Dictionary<TKey, TValue> items = new Dictionary<TKey, TValue>();
        internal void Add(TKey key, TValue value) { items[key] = value; }
        public int Count { get { return items.Count; } }
        public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator() { return items.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    /// <summary>
    /// The body is empty, so no sockets are opened or read, unlike UdpKit's DotNetPlatform, which
    /// supplies the .NET socket layer.
    /// </summary>
    public class DotNetPlatform : Platform.UdpPlatform { }
}

namespace UdpKit.Platform {
    public abstract class UdpPlatform { }
}
