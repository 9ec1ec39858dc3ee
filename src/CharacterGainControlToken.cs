/*
 * Sends three control-regained flags in a Bolt token; the wire order is stunEnd, respawn, hurtEnd,
 * unlike the declaration order, and Read follows that same order.
 */
using UnityEngine;
using Bolt;
using UdpKit;

public class CharacterGainControlToken : Bolt.IProtocolToken
{
    public bool stunEnd;
    public bool hurtEnd;
    public bool respawn;

    public CharacterGainControlToken()
    {

    }

    public void Write(UdpPacket packet)
    {
        packet.WriteBool(stunEnd);
        packet.WriteBool(respawn);
        packet.WriteBool(hurtEnd);
    }

    public void Read(UdpPacket packet)
    {
        stunEnd = packet.ReadBool();
        respawn = packet.ReadBool();
        hurtEnd = packet.ReadBool();
    }
}
