/*
 * Carries a slot, an on/off flag and a time under the SPIN id as an integer, a boolean byte and a
 * float, nine bytes in all, the same layout as GlidePacket.
 */
using UnityEngine;
using System.IO;
using OnlineRunner;

public class SpinPacket : Packet
{
    public SpinPacket() : base( ID.SPIN )
    {

    }

    public SpinPacket(BinaryReader reader) : base(ID.SPIN)
    {
        Read(reader);
    }
        
    public SpinPacket( int slot, bool enable, float time ) : base(ID.SPIN)
    {
        this.slot = slot;
        this.enable = enable;
        this.time = time;
    }

    public int slot
    {
        get; private set;
    }

    public bool enable
    {
        get; private set;
    }

    public float time
    {
        get; private set;
    }

    /// <summary>
    /// Reads follow Write's order; the reader constructor calls this at once.
    /// </summary>
    public override void Read( BinaryReader reader )
    {
        this.slot = reader.ReadInt32();
        this.enable = reader.ReadBoolean();
        this.time = reader.ReadSingle();
    }

    public override void Write( BinaryWriter writer )
    {
        writer.Write( this.slot );
        writer.Write( this.enable );
        writer.Write( this.time );
    }
}
