/*
 * Packs four flags describing why a character lost control into a Bolt token, written and read as
 * booleans in one fixed order: stunned, dead, hurt, Unspawn.
 */
using UnityEngine;
using Bolt;
using UdpKit;

public class CharacterLostControlToken : Bolt.IProtocolToken
{
    public bool stunned;
    public bool dead;
    public bool hurt;
    public bool Unspawn;

    public CharacterLostControlToken()
    {

    }

    public void Write(UdpPacket packet)
    {
        packet.WriteBool(stunned);
        packet.WriteBool(dead);
        packet.WriteBool(hurt);
        packet.WriteBool(Unspawn);
    }

    public void Read(UdpPacket packet)
    {
        stunned = packet.ReadBool();
        dead = packet.ReadBool();
        hurt = packet.ReadBool();
        Unspawn = packet.ReadBool();
    }
}
