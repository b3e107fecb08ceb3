/*
 * Carries a slot and an integer speed under the SPEED_CHENGE id as two 4-byte integers in that
 * order.
 */
using UnityEngine;
using System.IO;
using OnlineRunner;

public class SpeedChengePacket : Packet
{
    public SpeedChengePacket() : base( ID.SPEED_CHENGE )
    {

    }

    public SpeedChengePacket(BinaryReader reader) : base(ID.SPEED_CHENGE)
    {
        Read(reader);
    }

    public SpeedChengePacket( int slot, int speed ) : base( ID.SPEED_CHENGE )
    {
        this.slot = slot;
        this.speed = speed;
    }

    public int slot
    {
        get; private set;
    }
    public int speed
    {
        get; private set;
    }

    /// <summary>
    /// Both fields are Int32, so swapping them would not fail but would silently exchange slot and
    /// speed.
    /// </summary>
    public override void Read( BinaryReader reader )
    {
        this.slot = reader.ReadInt32();
        this.speed = reader.ReadInt32();
    }

    public override void Write( BinaryWriter writer )
    {
        writer.Write( this.slot );
        writer.Write( this.speed );
    }
}
