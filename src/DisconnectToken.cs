/*
 * Carries a disconnect reason as an int on the wire; the enum starts at unknown = 0 and casts to
 * and from disconnectReasonID.
 */
using UnityEngine;

using Bolt;
using UdpKit;

public class DisconnectToken : Bolt.IProtocolToken 
{
	public int disconnectReasonID;

	public enum disconnectReason : int 
	{
		unknown, left, kicked, hostLeft, timedOut, 
		gameFull, wrongPasswrod, versionMismatch

	}

	public void Write (UdpPacket packet) 
	{
		packet.WriteInt (disconnectReasonID);
	}

	public void Read (UdpPacket packet) 
	{
		disconnectReasonID = packet.ReadInt ();
	}
}
