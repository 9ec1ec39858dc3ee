/*
 * Sends one arrow ID as a single byte, so Write and Read stay aligned and values span 0–255.
 */
using UnityEngine;
using Bolt;
using UdpKit;

public class ArcherArrowToken : Bolt.IProtocolToken
{
    public byte arrowID;

    public ArcherArrowToken()
    {
            
    }

    public void Write(UdpPacket packet)
    {
        packet.WriteByte(arrowID);
    }

    public void Read(UdpPacket packet)
    {
        arrowID = packet.ReadByte();
    }
}
