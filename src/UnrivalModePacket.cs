/*
 * Carries a slot and a float duration under the UNRIVAL_MODE id, the integer first, eight bytes in
 * all, the same layout as RocketModePacket.
 */
using UnityEngine;
using System.IO;
using OnlineRunner;

public class UnrivalModePacket : Packet
{
    public UnrivalModePacket() : base( ID.UNRIVAL_MODE )
    {

    }

    public UnrivalModePacket(BinaryReader reader) : base(ID.UNRIVAL_MODE)
    {
        Read(reader);
    }

    public UnrivalModePacket( int slot, float duration ) : base(ID.UNRIVAL_MODE)
    {
        this.slot = slot;
        this.duration = duration;
    }

    public int slot
    {
        get; private set;
    }

    public float duration
    {
        get; private set;
    }

    /// <summary>
    /// Must consume fields in Write's order, Int32 then Single.
    /// </summary>
    public override void Read( BinaryReader reader )
    {
        this.slot = reader.ReadInt32();
        this.duration = reader.ReadSingle();
    }

    public override void Write( BinaryWriter writer )
    {
        writer.Write( this.slot );
        writer.Write( this.duration );
    }
}
