/*
 * Carries a slot and a float duration under the ROCKET_MODE id, eight bytes with the integer
 * first.
 */
using UnityEngine;
using System.IO;
using OnlineRunner;

public class RocketModePacket : Packet
{
    public RocketModePacket() : base( ID.ROCKET_MODE )
    {

    }

    public RocketModePacket(BinaryReader reader) : base(ID.ROCKET_MODE)
    {
        Read(reader);
    }

    /// <summary>
    /// Used when sending; receiving code uses the reader constructor, which fills both fields
    /// through Read.
    /// </summary>
    public RocketModePacket( int slot, float duration ) : base(ID.ROCKET_MODE)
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
