/*
 * Carries a slot index and a size flag under the BANANA id; Write emits a 4-byte integer then one
 * boolean byte, and Read takes them in that order, five bytes in all.
 */
using UnityEngine;
using System.IO;
using OnlineRunner;

public class BattleBananaPacket : Packet
{
    public BattleBananaPacket() : base( ID.BANANA )
    {

    }

    public BattleBananaPacket(BinaryReader reader) : base(ID.BANANA)
    {
        Read(reader);
    }

    public BattleBananaPacket( int use_slot, bool large) : base(ID.BANANA)
    {
        this.use_slot = use_slot;
        this.large = large;
    }

    public int use_slot
    {
        get; private set;
    }

    public bool large
    {
        get; private set;
    }

    /// <summary>
    /// Swapping these reads would misalign the stream and corrupt both values.
    /// </summary>
    public override void Read( BinaryReader reader )
    {
        this.use_slot = reader.ReadInt32();
        this.large = reader.ReadBoolean();
    }

    public override void Write( BinaryWriter writer )
    {
        writer.Write( this.use_slot );
        writer.Write( this.large );
    }
}
