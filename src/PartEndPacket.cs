/*
 * Marks the PART_END id with no payload; Read and Write move no bytes.
 */
using UnityEngine;
using System.IO;
using OnlineRunner;

public class PartEndPacket : Packet
{
    public PartEndPacket() : base( ID.PART_END )
    {

    }

    public override void Read( BinaryReader reader )
    {

    }

    public override void Write( BinaryWriter writer )
    {

    }
}
