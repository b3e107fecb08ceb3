/*
 * Carries a slot and the x, y of a position under the JUMP id as an integer and two floats; Read
 * rebuilds a Vector3 with z set to 0.
 */
using UnityEngine;
using System.IO;
using OnlineRunner;

public class JumpPacket : Packet
{
    public JumpPacket() : base( ID.JUMP )
    {

    }

    public JumpPacket(BinaryReader reader) : base(ID.JUMP)
    {
        Read(reader);
    }

    public JumpPacket( int slot, Vector3 position ) : base(ID.JUMP)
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

        this.position = new Vector3( x, y, 0 );
    }

    /// <summary>
    /// z is left out, so a position (2, 5, 1) is sent as slot, 2, 5 and received as (2, 5, 0).
    /// </summary>
    public override void Write( BinaryWriter writer )
    {
        writer.Write( this.slot );
        writer.Write( this.position.x );
        writer.Write( this.position.y );
    }
}
