/*
 * Carries a slot and a duration under the LADDER id as a 4-byte integer followed by a 4-byte
 * float.
 */
using UnityEngine;
using System.IO;
using OnlineRunner;

public class LadderPacket : Packet
{
    public LadderPacket() : base(ID.LADDER)
    {

    }

    public LadderPacket(BinaryReader reader) : base(ID.LADDER)
    {
        Read(reader);
    }

    /// <summary>
    /// Sending side builds it here; the receiving side uses the reader constructor, which calls
    /// Read at once.
    /// </summary>
    public LadderPacket(int slot, float duration) : base(ID.LADDER)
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

    public override void Read(BinaryReader reader)
    {
        this.slot = reader.ReadInt32();
        this.duration = reader.ReadSingle();
    }

    public override void Write(BinaryWriter writer)
    {
        writer.Write(this.slot);
        writer.Write(this.duration);
    }
}
