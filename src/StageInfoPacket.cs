/*
 * Carries one integer seed under the STAGE_INFO id as four bytes.
 */
using UnityEngine;
using System.IO;
using OnlineRunner;

public class StageInfoPacket : Packet
{
    public StageInfoPacket() : base(ID.STAGE_INFO)
    {

    }

    public StageInfoPacket(BinaryReader reader) : base(ID.STAGE_INFO)
    {
        Read(reader);
    }

    /// <summary>
    /// Used when sending; the parameterless constructor leaves seed at 0 until Read runs.
    /// </summary>
    public StageInfoPacket( int seed ) : base(ID.STAGE_INFO)
    {
        this.seed = seed;
    }

    public int seed
    {
        get; private set;
    }

    public override void Read( BinaryReader reader )
    {
        this.seed = reader.ReadInt32();
    }

    public override void Write( BinaryWriter writer )
    {
        writer.Write( this.seed );
    }
}
