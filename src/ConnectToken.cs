/*
 * Sends player name, game version and password as three strings in a fixed order when connecting;
 * Read consumes them in the same order.
 */
using UnityEngine;

using Bolt;
using UdpKit;

public class ConnectToken : Bolt.IProtocolToken 
{
	public string playerName;
	public string gameVersion;
	public string password;
		
	public void Write (UdpPacket packet)
	{
		packet.WriteString(playerName);
		packet.WriteString(gameVersion);
		packet.WriteString(password);
	}

	public void Read (UdpPacket packet)
	{
		playerName = packet.ReadString();
		gameVersion = packet.ReadString();
		password = packet.ReadString();
	}
}
