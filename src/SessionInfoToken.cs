/*
 * Describes a hosted session: a version string, mode and map IDs as single bytes (0–255), then the
 * in-progress and password flags. Write and Read share one fixed order, so a new field must go at
 * the same position in both.
 */
using UnityEngine;
using Bolt;
using UdpKit;

public class SessionInfoToken : Bolt.IProtocolToken
{
    public string gameVersion;
    public byte gameModeID;
    public byte mapID;
    public bool gameInProgress;
    public bool hasPassword;

    public SessionInfoToken()
    {

    }

    public void Write(UdpPacket packet)
    {
        packet.WriteString(gameVersion);
        packet.WriteByte(gameModeID);
        packet.WriteByte(mapID);
        packet.WriteBool(gameInProgress);
        packet.WriteBool(hasPassword);
    }

    public void Read(UdpPacket packet)
    {
        gameVersion = packet.ReadString();
        gameModeID = packet.ReadByte();
        mapID = packet.ReadByte();
        gameInProgress = packet.ReadBool();
        hasPassword = packet.ReadBool();
    }
}
