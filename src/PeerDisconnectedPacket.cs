/*
 * Carries a peer ID and a name under the PEER_DISCONNECTED id as two length-prefixed strings.
 */
using UnityEngine;
using System.IO;
using OnlineRunner;

public class PeerDisconnectedPacket : Packet
{
    public PeerDisconnectedPacket() : base( ID.PEER_DISCONNECTED )
    {

    }

    public PeerDisconnectedPacket(BinaryReader reader) : base(ID.PEER_DISCONNECTED)
    {
        Read(reader);
    }

    public PeerDisconnectedPacket( string peerID, string name ) : base(ID.PEER_DISCONNECTED)
    {
        this.peerID = peerID;
        this.name = name;
    }

    public string peerID
    {
        get; private set;
    }

    public string name
    {
        get; private set;
    }

    public override void Read( BinaryReader reader )
    {
        this.peerID = reader.ReadString();
        this.name = reader.ReadString();
    }

    /// <summary>
    /// BinaryWriter.Write(string) throws ArgumentNullException on null, so both properties must be
    /// set before sending; the parameterless constructor leaves them null.
    /// </summary>
    public override void Write( BinaryWriter writer )
    {
        writer.Write( this.peerID );
        writer.Write( this.name );
    }
}
