using UnityEngine;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using OnlineRunner;

/// <summary>
/// Serializes a map of peer IDs to StatusInfo under the MEMBER_STATUS id. The stream starts with
/// the member count as a decimal string; each member is then the peer ID, cosplay ID and level as
/// strings, the user ID, one slot byte, nine supporter strings, and the hi-point and rank class
/// strings. Read rebuilds a SupporterLevel from the nine strings keyed by name and swaps the
/// "Undefined." placeholder for the sender's peer ID.
/// </summary>
public class MemberStatusPacket : Packet
{
    public MemberStatusPacket() : base( ID.MEMBER_STATUS )
    {
        this.memberStatus = new Dictionary<string, StatusInfo>();
    }

    public MemberStatusPacket(BinaryReader reader, string peerID) : base(ID.MEMBER_STATUS)
    {
        this.memberStatus = new Dictionary<string, StatusInfo>();
        Read(reader, peerID);
    }

    public MemberStatusPacket( BinaryReader reader ) : base( ID.MEMBER_STATUS )
    {
        this.memberStatus = new Dictionary<string, StatusInfo>();
        this.Read( reader );
    }

    public MemberStatusPacket( Dictionary<string, StatusInfo> memberStatus ) : base( ID.MEMBER_STATUS )
    {
        this.memberStatus = memberStatus;
    }

    public Dictionary<string, StatusInfo> memberStatus
    {
        get; private set;
    }

    public void Read( BinaryReader reader, string senderPeerID )
    {
        // int.Parse throws FormatException on a non-numeric count, so a stream not positioned at
        // this payload may fail here.
        var count = int.Parse( reader.ReadString() );
        for ( int i = 0; i < count; i++ )
        {
            string playerID = reader.ReadString();
            var cosplayID = int.Parse( reader.ReadString() );
            var cosplayLV = int.Parse( reader.ReadString() );
            string userID = reader.ReadString();

            // The slot byte sits between userID and the supporter strings, not at the end, so it
            // is read here to match Write's order.
            var slot = reader.ReadByte();

            //サポーター
            Dictionary<string, string> supData = new Dictionary<string, string>();
            // The read order must match Write's supporter fields, character_id through
            // effect6_param, since the keys are assigned purely by position.
            supData.Add( "character_id", reader.ReadString() );
            supData.Add( "lv", reader.ReadString() );
            supData.Add( "price", reader.ReadString() );
            supData.Add( "effect1_param", reader.ReadString() );
            supData.Add( "effect2_param", reader.ReadString() );
            supData.Add( "effect3_param", reader.ReadString() );
            supData.Add( "effect4_param", reader.ReadString() );
            supData.Add( "effect5_param", reader.ReadString() );
            supData.Add( "effect6_param", reader.ReadString() );
            var supporter = new SupporterLevel( supData );

            string hiPoint = reader.ReadString();
            string rankClass = reader.ReadString();

            if ( playerID.Equals( "Undefined." ) )
            {
                playerID = senderPeerID;
            }

            var info = new StatusInfo( playerID, cosplayID, cosplayLV, userID, supporter, hiPoint, rankClass );
            info.slot = slot;

            // A repeated peer ID makes Add throw ArgumentException and stops reading the remaining
            // members.
            this.memberStatus.Add( playerID, info );
        }
    }

    public override void Read( BinaryReader reader )
    {
        Read( reader, "Undefined." );
    }

    public override void Write( BinaryWriter writer )
    {
        writer.Write( this.memberStatus.Count.ToString() );

        // Keys themselves are not written; each record carries info.peerID, which Read uses as the
        // key.
        foreach ( var id in this.memberStatus.Keys )
        {
            var info = this.memberStatus[id];

            writer.Write( info.peerID );
            writer.Write( info.cosplayID.ToString() );
            writer.Write( info.cosplayLV.ToString() );
            writer.Write( info.userID );

            writer.Write( info.slot );
            //サポーターの情報
            writer.Write( info.supporter.character_id.ToString() );
            writer.Write( info.supporter.lv.ToString() );
            writer.Write( info.supporter.price.ToString() );
            // InvariantCulture makes a value like 1.5 go out as "1.5", never "1,5" under a
            // comma-decimal locale.
            writer.Write( info.supporter.effect1_param.ToString(CultureInfo.InvariantCulture) );
            writer.Write( info.supporter.effect2_param.ToString(CultureInfo.InvariantCulture) );
            writer.Write( info.supporter.effect3_param.ToString(CultureInfo.InvariantCulture) );
            writer.Write( info.supporter.effect4_param.ToString(CultureInfo.InvariantCulture) );
            writer.Write( info.supporter.effect5_param.ToString(CultureInfo.InvariantCulture) );
            writer.Write( info.supporter.effect6_param.ToString(CultureInfo.InvariantCulture) );

            writer.Write( info.hiPoint );
            writer.Write( info.rankClass );
        }
    }
}
