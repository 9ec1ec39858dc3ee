/*
 * Extends the character selection token with the owning player ID and a replace flag, serialized
 * after the base fields, so Read must call base.Read first to stay aligned.
 */
using UnityEngine;
using Bolt;
using UdpKit;

public class CharacterAttachedToken : CharacterSelectionToken
{
    public int playerOwnerID;
    public bool characterReplace;

    public CharacterAttachedToken() : base()
    {
            
    }

    public override void Write(UdpPacket packet)
    {
        base.Write(packet);
        packet.WriteInt(playerOwnerID);
        packet.WriteBool(characterReplace);
    }

    public override void Read(UdpPacket packet)
    {
        base.Read(packet);
        playerOwnerID = packet.ReadInt();
        characterReplace = packet.ReadBool();
    }
}
