/*
 * Carries one integer index under the LOAD_READY id; Write and Read each handle exactly four
 * bytes.
 */
using UnityEngine;
using System.IO;
using OnlineRunner;

public class LoadReadyPacket : Packet
{
    public LoadReadyPacket() : base( ID.LOAD_READY )
    {

    }

    public LoadReadyPacket(BinaryReader reader) : base(ID.LOAD_READY)
    {
        Read(reader);
    }

    /// <summary>
    /// Used when sending; the parameterless constructor leaves index at 0 until Read runs.
    /// </summary>
    public LoadReadyPacket( int index ) : base(ID.LOAD_READY)
    {
        this.index = index;
    }

    public int index
    {
        get; private set;
    }

    public override void Read( BinaryReader reader )
    {
        this.index = reader.ReadInt32();
    }

    public override void Write( BinaryWriter writer )
    {
        writer.Write( this.index );
    }
}
