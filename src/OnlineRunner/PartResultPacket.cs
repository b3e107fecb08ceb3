/*
 * Carries a slot and a 64-bit count under the PART_RESULT id, using the same twelve-byte layout as
 * MissionCountPacket.
 */
using UnityEngine;
using System.IO;

namespace OnlineRunner
{
    public class PartResultPacket : Packet
    {
        public PartResultPacket() : base( ID.PART_RESULT )
        {

        }

        public PartResultPacket(BinaryReader reader) : base(ID.PART_RESULT)
        {
            Read(reader);
        }

        public PartResultPacket( int slot, long count ) : base(ID.PART_RESULT)
        {
            this.slot = slot;
            this.count = count;
        }

        public int slot
        {
            get; private set;
        }

        public long count
        {
            get; private set;
        }

        /// <summary>
        /// Int32 then Int64, matching Write; the reader constructor runs this immediately.
        /// </summary>
        public override void Read( BinaryReader reader )
        {
            this.slot = reader.ReadInt32();
            this.count = reader.ReadInt64();
        }

        public override void Write( BinaryWriter writer )
        {
            writer.Write( this.slot );
            writer.Write( this.count );
        }
    }
}
