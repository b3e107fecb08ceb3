/*
 * Carries a slot and a float time under the GAME_READY id as eight bytes, slot first; the reader
 * constructor calls Read immediately, so the stream must sit at the payload.
 */
using UnityEngine;
using System.IO;
using OnlineRunner;

public class GameReadyPacket : Packet
{
    public GameReadyPacket() : base( ID.GAME_READY )
    {

    }

    public GameReadyPacket( BinaryReader reader ) : base( ID.GAME_READY )
    {
        this.Read( reader );
    }

    public GameReadyPacket( int slot, float time ) : base( ID.GAME_READY )
    {
        this.slot = slot;
        this.time = time;
    }

    public int slot
    {
        get; private set;
    }

    public float time
    {
        get; private set;
    }

    /// <summary>
    /// Must stay in Write's order, int then float.
    /// </summary>
    public override void Read( BinaryReader reader )
    {
        this.slot = reader.ReadInt32();
        this.time = reader.ReadSingle();
    }

    public override void Write( BinaryWriter writer )
    {
        writer.Write( this.slot );
        writer.Write( this.time );
    }
}
