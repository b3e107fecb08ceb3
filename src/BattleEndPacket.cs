/*
 * Signals END_BATTLE with no payload: Read and Write touch no bytes, so the id alone is the
 * message.
 */
using UnityEngine;
using System.IO;
using OnlineRunner;

public class BattleEndPacket : Packet
{
    public BattleEndPacket() : base( ID.END_BATTLE )
    {

    }

    public override void Read( BinaryReader reader )
    {

    }

    public override void Write( BinaryWriter writer )
    {

    }
}
