/*
 * Marks the IN_GAME id with no payload; Read and Write move no bytes.
 */
using UnityEngine;
using System.IO;
using OnlineRunner;

public class InGamePacket : Packet
{
    public InGamePacket() : base( ID.IN_GAME )
    {

    }

    public override void Read( BinaryReader reader )
    {

    }

    public override void Write( BinaryWriter writer )
    {

    }
}
