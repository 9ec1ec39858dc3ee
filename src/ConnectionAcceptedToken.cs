/*
 * Tells an accepted client whether a game is running. The mode and map bytes follow that flag only
 * when it is true, so on false Read leaves both at their prior values.
 */
using UnityEngine;

using Bolt;
using UdpKit;

public class ConnectionAcceptedToken : Bolt.IProtocolToken 
{
    public bool gameInProgress;
    public byte gameModeID;
	public byte mapID;

    public ConnectionAcceptedToken()
    {

    }

    public void Write (UdpPacket packet)
    {
        packet.WriteBool(gameInProgress);

        if (gameInProgress)
        {
            packet.WriteByte(gameModeID);
            packet.WriteByte(mapID);
        }
    }

    public void Read (UdpPacket packet)
    {
        gameInProgress = packet.ReadBool();

        if (gameInProgress)
        {
            gameModeID = packet.ReadByte();
            mapID = packet.ReadByte();
        }
    }
}
