/*
 * Carries a slot and a 64-bit count under the MISSION_COUNT id, twelve bytes on the wire.
 */
using UnityEngine;
using System.IO;
using OnlineRunner;

public class MissionCountPacket : Packet
{
    public MissionCountPacket() : base( ID.MISSION_COUNT )
    {

    }

    public MissionCountPacket(BinaryReader reader) : base(ID.MISSION_COUNT)
    {
        Read(reader);
    }

    public MissionCountPacket( int slot, long count ) : base(ID.MISSION_COUNT)
    {
        this.slot = slot;
        this.count = count;
    }

    public int slot
    {
        get; private set;
    }

    public long count
    {
        get; private set;
    }

    public override void Read( BinaryReader reader )
    {
        this.slot = reader.ReadInt32();
        // ReadInt64 matches Write(long); reading an Int32 here would split the count and misread
        // everything after it.
        this.count = reader.ReadInt64();
    }

    public override void Write( BinaryWriter writer )
    {
        writer.Write( this.slot );
        writer.Write( this.count );
    }
}
