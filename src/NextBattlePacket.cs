/*
 * Marks the NEXT_BATTLE id with no payload; Read and Write neither consume nor emit any bytes.
 */
using UnityEngine;
using System.IO;
using OnlineRunner;

public class NextBattlePacket : Packet
{
    public NextBattlePacket() : base( ID.NEXT_BATTLE )
    {
    }

    public override void Read( BinaryReader reader )
    {
    }

    public override void Write( BinaryWriter writer )
    {
    }
}
