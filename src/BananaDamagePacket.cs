/*
 * Carries one slot number under the BANANA_DAMAGE id, serialized as a single 4-byte integer that
 * Write emits and Read consumes.
 */
using UnityEngine;
using System.IO;
using OnlineRunner;

public class BananaDamagePacket : Packet
{
    public BananaDamagePacket() : base( ID.BANANA_DAMAGE )
    {

    }

    public BananaDamagePacket(BinaryReader reader) : base(ID.BANANA_DAMAGE)
    {
        Read(reader);
    }

    /// <summary>
    /// Used when sending; the parameterless constructor leaves slot at 0 until Read fills it.
    /// </summary>
    public BananaDamagePacket( int slot ) : base(ID.BANANA_DAMAGE)
    {
        this.slot = slot;
    }

    public int slot
    {
        get; private set;
    }

    public override void Read( BinaryReader reader )
    {
        this.slot = reader.ReadInt32();
    }

    public override void Write( BinaryWriter writer )
    {
        writer.Write( this.slot );
    }
}
