/*
 * Carries a slot, an on/off flag and a glide time under the GLIDE id: a 4-byte integer, one
 * boolean byte and a 4-byte float, nine bytes in all.
 */
using UnityEngine;
using System.IO;
using OnlineRunner;

public class GlidePacket : Packet
{
    public GlidePacket() : base( ID.GLIDE )
    {

    }

    public GlidePacket(BinaryReader reader) : base(ID.GLIDE)
    {
        Read(reader);
    }

    public GlidePacket( int slot, bool enable, float glideTime ) : base(ID.GLIDE)
    {
        this.slot = slot;
        this.enable = enable;
        this.glideTime = glideTime;
    }

    public int slot
    {
        get; private set;
    }

    public bool enable
    {
        get; private set;
    }

    public float glideTime
    {
        get; private set;
    }

    /// <summary>
    /// The boolean sits mid-record, so Read must take slot, flag and time in exactly the order
    /// Write put them.
    /// </summary>
    public override void Read( BinaryReader reader )
    {
        this.slot = reader.ReadInt32();
        this.enable = reader.ReadBoolean();
        this.glideTime = reader.ReadSingle();
    }

    public override void Write( BinaryWriter writer )
    {
        writer.Write( this.slot );
        writer.Write( this.enable );
        writer.Write( this.glideTime );
    }
}
