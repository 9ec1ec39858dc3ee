/*
 * Attach data for a player entity: name, player ID and AI flag, serialized in that order and read
 * back by PlayerManager.Attached.
 */
using UnityEngine;

using Bolt;
using UdpKit;

public class PlayerManagerAttachToken : Bolt.IProtocolToken 
{
	public string playerName;
	public int playerID;
	public bool isAI;

	public void Write (UdpPacket packet) 
	{
		packet.WriteString(playerName);
		packet.WriteInt (playerID);
		packet.WriteBool (isAI);
	}

	public void Read (UdpPacket packet) 
	{
		playerName = packet.ReadString ();
		playerID = packet.ReadInt ();
		isAI = packet.ReadBool ();
	}
}
