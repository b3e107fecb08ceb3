/*
 * Serializes a map of peer IDs to PeerInfo as a decimal count string, then per member the peer ID
 * string, the full display name string and one slot byte. Read reparses each display name through
 * PeerInfo.MakePeerInfo and replaces a peer ID equal to the placeholder "Undefined." with the
 * sender ID passed to the two-argument Read.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;
using OnlineRunner;

public class LobbyInfoPacket : Packet
{
    public LobbyInfoPacket() : base( ID.LOBBY_INFO )
    {
        this.lobbyMember = new Dictionary<string, PeerInfo>();
    }

    public LobbyInfoPacket(BinaryReader reader, string peerID) : base(ID.LOBBY_INFO)
    {
        this.lobbyMember = new Dictionary<string, PeerInfo>();
        Read(reader, peerID);
    }

    public LobbyInfoPacket( BinaryReader reader ) : base( ID.LOBBY_INFO )
    {
        this.lobbyMember = new Dictionary<string, PeerInfo>();
        this.Read( reader );
    }

    public LobbyInfoPacket( Dictionary<string, PeerInfo> lobbyMember ) : base( ID.LOBBY_INFO )
    {
        this.lobbyMember = lobbyMember;
    }

    public Dictionary<string, PeerInfo> lobbyMember
    {
        get; private set;
    }

    public void Read( BinaryReader reader, string senderPeerID )
    {
        var count = int.Parse( reader.ReadString() );
        for ( int i = 0; i < count; i++ )
        {
            string playerID = reader.ReadString();
            string name = reader.ReadString();

            if ( playerID.Equals( "Undefined." ) )
            {
                playerID = senderPeerID;
            }

            var peerInfo = PeerInfo.MakePeerInfo( playerID, name );
            // The slot byte is read before the null check so a skipped member still consumes its
            // byte and the next member starts at the right offset.
            var slot = reader.ReadByte();
            if ( peerInfo == null ) continue;

            peerInfo.slot = slot;

            // Add throws ArgumentException on a repeated peer ID, for example two "Undefined."
            // entries both resolved to the same sender.
            this.lobbyMember.Add( playerID, peerInfo );
        }
    }

    public override void Read(BinaryReader reader)
    {
        this.Read(reader, "Undefined.");
    }

    public override void Write( BinaryWriter writer )
    {
        writer.Write( this.lobbyMember.Count.ToString() );

        foreach ( var id in this.lobbyMember.Keys )
        {
            var info = this.lobbyMember[id];

            writer.Write( info.peerID );
            writer.Write( info.allDisplayName );
            writer.Write( info.slot );
        }
    }
}
