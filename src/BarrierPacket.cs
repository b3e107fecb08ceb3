/*
 * Carries a slot and a barrier value as two 4-byte integers; the reader constructor decodes them
 * at once, while the two-argument constructor prepares one for Write.
 */
using UnityEngine;
using System.IO;
using OnlineRunner;

public class BarrierPacket : Packet
{
    public BarrierPacket() : base( ID.BARRIER )
    {

    }

    public BarrierPacket(BinaryReader reader) : base(ID.BARRIER)
    {
        Read(reader);
    }

    public BarrierPacket( int slot, int barrier ) : base(ID.BARRIER)
    {
        this.slot = slot;
        this.barrier = barrier;
    }

    public int slot
    {
        get; private set;
    }

    public int barrier
    {
        get; private set;
    }

    /// <summary>
    /// Order must mirror Write, slot then barrier, eight bytes in all.
    /// </summary>
    public override void Read( BinaryReader reader )
    {
        this.slot = reader.ReadInt32();
        this.barrier = reader.ReadInt32();
    }

    public override void Write( BinaryWriter writer )
    {
        writer.Write( this.slot );
        writer.Write( this.barrier );
    }
}
