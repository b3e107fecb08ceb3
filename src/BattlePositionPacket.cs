/*
 * Carries a slot and a 2D position under the POSITION id: the 4-byte slot, then x and y as 4-byte
 * floats, so any z is dropped by Write and comes back as 0 from Read.
 */
using UnityEngine;
using System.IO;
using OnlineRunner;

public class BattlePositionPacket : Packet
{
    public BattlePositionPacket() : base( ID.POSITION )
    {

    }

    public BattlePositionPacket(BinaryReader reader) : base(ID.POSITION)
    {
        Read(reader);
    }

    public BattlePositionPacket( int slot, Vector3 position ) : base(ID.POSITION)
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

        // z is fixed to 0 because Write never sends it; a sent (3, 4, 7) arrives as (3, 4, 0).
        this.position = new Vector3( x, y, 0 );
    }

    public override void Write( BinaryWriter writer )
    {
        writer.Write( this.slot );
        writer.Write( this.position.x );
        writer.Write( this.position.y );
    }
}
