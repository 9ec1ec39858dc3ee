/*
 * Sends the game mode ID for a scene load as one int; the ID stays -1 until a caller assigns it.
 */
using UnityEngine;
using Bolt;
using UdpKit;

public class MapLoadToken : Bolt.IProtocolToken
{
    public int gameModeID = -1;

    public MapLoadToken()
    {

    }

    public void Write(UdpPacket packet)
    {
        packet.WriteInt(gameModeID);
    }

    public void Read(UdpPacket packet)
    {
        gameModeID = packet.ReadInt();
    }
}
