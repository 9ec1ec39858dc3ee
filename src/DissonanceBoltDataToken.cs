/*
 * Bolt event token that carries a reliable Dissonance packet; the bytes are written and read
 * length-prefixed, so the receiver gets back exactly the array that was sent.
 */
using Bolt;
using BoltInternal;
using UdpKit;
using UnityEngine;

public class DissonanceBoltDataToken : IProtocolToken
{
    public byte[] data;

    public void Write(UdpPacket packet)
    {
        packet.WriteByteArrayWithPrefix(data);
    }

    public void Read(UdpPacket packet)
    {
        data = packet.ReadByteArrayWithPrefix();
    }
}
