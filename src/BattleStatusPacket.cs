/*
 * Serializes a slot and a PlayersManager.BattleStatus snapshot. Read consumes a fixed 33 bytes:
 * the 4-byte slot, six 4-byte float durations, one boolean byte and a 4-byte barrier HP. It fills
 * a fresh BattleStatus and assigns it to status only after every field is read. Read and Write
 * list the fields in the same order, so adding a field means editing both at the same position.
 */
using UnityEngine;
using System.IO;
using OnlineRunner;

public class BattleStatusPacket : Packet
{
    public BattleStatusPacket() : base( ID.BATTLE_STATUS )
    {

    }

    public BattleStatusPacket(BinaryReader reader) : base(ID.BATTLE_STATUS)
    {
        Read(reader);
    }

    public BattleStatusPacket( int slot, PlayersManager.BattleStatus battleStatus ) : base(ID.BATTLE_STATUS)
    {
        this.slot = slot;
        this.status = battleStatus;
    }

    public PlayersManager.BattleStatus status
    {
        get; private set;
    }

    public int slot
    {
        get; private set;
    }

    public override void Read( BinaryReader reader )
    {
        this.slot = reader.ReadInt32();
        var battleStatus = new PlayersManager.BattleStatus();

        battleStatus.deadDuration = reader.ReadSingle();
        
        battleStatus.dashDuration = reader.ReadSingle();
        battleStatus.InvincibleDuration = reader.ReadSingle();
        battleStatus.ladderDuration = reader.ReadSingle();
        battleStatus.unrivalDuration = reader.ReadSingle();
        battleStatus.glideDuration = reader.ReadSingle();

        // The single boolean sits between the floats and barrierHP; moving it changes the offset
        // of everything after it.
        battleStatus.tripleJump = reader.ReadBoolean();
        battleStatus.barrierHP = reader.ReadInt32();

        this.status = battleStatus;
    }

    public override void Write( BinaryWriter writer )
    {
        writer.Write( this.slot );
        
        writer.Write( this.status.deadDuration );

        writer.Write( this.status.dashDuration );
        writer.Write( this.status.InvincibleDuration );
        writer.Write( this.status.ladderDuration );
        writer.Write( this.status.unrivalDuration );
        writer.Write( this.status.glideDuration );

        writer.Write( this.status.tripleJump );
        writer.Write( this.status.barrierHP );
    }
}
