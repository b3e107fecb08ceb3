/*
 * Carries a slot and the x, y of a position under the DEAD id: a 4-byte integer then two 4-byte
 * floats, twelve bytes in all.
 */
using UnityEngine;
using System.IO;
using OnlineRunner;

public class DeadPacket : Packet
{
    public DeadPacket() : base( ID.DEAD )
    {

    }

    public DeadPacket(BinaryReader reader) : base(ID.DEAD)
    {
        Read(reader);
    }

    public DeadPacket( int slot, Vector3 position ) : base(ID.DEAD)
    {
        this.slot = slot;
        this.position = position;
    }

    public int slot
    {
        get; private set;
    }

    public Vector3 position
    {
        get; private set;
    }

    public override void Read( BinaryReader reader )
    {
        this.slot = reader.ReadInt32();
        var x = reader.ReadSingle();
        var y = reader.ReadSingle();

        // Only x and y are on the wire, so z always reads back as 0 whatever the sender had.
        this.position = new Vector3( x, y, 0 );
    }

    public override void Write( BinaryWriter writer )
    {
        writer.Write( this.slot );
        writer.Write( this.position.x );
        writer.Write( this.position.y );
    }
}
