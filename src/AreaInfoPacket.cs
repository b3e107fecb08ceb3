/*
 * Carries one area ID under the AREA_INFO id as a single 4-byte integer, set by the int
 * constructor for sending and filled by Read on receipt.
 */
using UnityEngine;
using System.IO;
using OnlineRunner;

public class AreaInfoPacket : Packet
{
    public AreaInfoPacket() : base( ID.AREA_INFO )
    {

    }

    public AreaInfoPacket(BinaryReader reader) : base(ID.AREA_INFO)
    {
        Read(reader);
    }

    public AreaInfoPacket( int areaID ) : base(ID.AREA_INFO)
    {
        this.areaID = areaID;
    }

    public int areaID
    {
        get; private set;
    }

    /// <summary>
    /// Consumes exactly the four bytes Write emits.
    /// </summary>
    public override void Read( BinaryReader reader )
    {
        this.areaID = reader.ReadInt32();
    }

    public override void Write( BinaryWriter writer )
    {
        writer.Write( this.areaID );
    }
}
