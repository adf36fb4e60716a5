/*
 * Barebones packets for player info and commands. Each packet writes its fields to an endian-aware
 * binary writer and reads them back in the same order. A change to one side's order must be
 * matched on the other side.
 */
using Barebones.Networking;
using System;

namespace Sovereign
{
    public class PacketTypes
    {

        public class PlayerInfoPacket : SerializablePacket
        {
            public string Username; /// name of the player
            public string CellID; /// id of the cell currently inhabited
            public string CellPos; /// position of the player nucleus in the cell (among other things)
            /// <summary>
            /// Writes the three strings in the order Username, CellID, CellPos.
            /// </summary>
            public override void ToBinaryWriter(EndianBinaryWriter writer)
            {
                writer.Write(Username);
                writer.Write(CellID);
                writer.Write(CellPos);
            }

            public override void FromBinaryReader(EndianBinaryReader reader)
            {
                Username = reader.ReadString();
                CellID = reader.ReadString();
                CellPos = reader.ReadString();
            }
        }

        /// <summary>
        /// This carries the same fields as MessageTypes.CommandMessage, but here the ids are
        /// written as fixed 4-byte unsigned integers, not packed.
        /// </summary>
        public class CommandPacket : SerializablePacket
        {
            public uint GiverID;
            public uint Target;
            public string Action;
            public override void ToBinaryWriter(EndianBinaryWriter writer)
            {
                writer.Write(GiverID);
                writer.Write(Target);
                writer.Write(Action);
            }

            public override void FromBinaryReader(EndianBinaryReader reader)
            {
                // Each ReadUInt32 uses exactly four bytes, matching the writes in ToBinaryWriter,
                // so Action starts at byte eight.
                GiverID = reader.ReadUInt32();
                Target = reader.ReadUInt32();
                Action = reader.ReadString();
            }
        }
    }
}
