/*
 * Serializes mission settings under the MISSION_INFO id as a decimal count string followed by four
 * strings per mission: id, mission type id, threshold and unit type. Read packs the four strings
 * into a dictionary for BattleMissionSetting and keys each result by its position in the stream.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using OnlineRunner;

public class MissionInfoPacket : Packet
{
    public MissionInfoPacket() : base( ID.MISSION_INFO )
    {
        this.missionSettings = new Dictionary<int, BattleMissionSetting>();
    }

    public MissionInfoPacket(BinaryReader reader) : base(ID.MISSION_INFO)
    {
        this.missionSettings = new Dictionary<int, BattleMissionSetting>();
        Read(reader);
    }

    public MissionInfoPacket( Dictionary<int, BattleMissionSetting> settings ) : base(ID.MISSION_INFO)
    {
        this.missionSettings = settings;
    }

    public Dictionary<int, BattleMissionSetting> missionSettings
    {
        get; private set;
    }

    public override void Read( BinaryReader reader )
    {
        var count = int.Parse( reader.ReadString() );
        for ( int i = 0; i < count; i++ )
        {
            var param = new Dictionary<string, object>();
            param.Add( "id", reader.ReadString() );
            param.Add( "mission_type_id", reader.ReadString() );
            param.Add( "threshold", reader.ReadString() );
            param.Add( "unit_type", reader.ReadString() );

            var mission = new BattleMissionSetting( param );

            // Keys are renumbered from 0 on read, so settings the sender held under keys 5 and 9
            // arrive under 0 and 1.
            this.missionSettings.Add( i, mission );
        }
    }

    public override void Write( BinaryWriter writer )
    {
        writer.Write( this.missionSettings.Count.ToString() );

        foreach ( var i in this.missionSettings.Keys )
        {
            var mission = this.missionSettings[ i ];
            writer.Write( mission.id.ToString() );
            writer.Write( mission.mission_type_id.ToString() );
            writer.Write( mission.threshold.ToString() );
            // unit_type is cast to int before ToString, so its integer value goes on the wire.
            writer.Write( ( ( int )mission.unit_type ).ToString() );
        }
    }
}
