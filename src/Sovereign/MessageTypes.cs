/*
 * Defines UNET message types, each writing its fields in a fixed order. Deserialize must read them
 * back in exactly the order Serialize wrote them, or the following fields are misread.
 */
using System;
using UnityEngine.Networking;

namespace Sovereign
{
    public class MessageTypes
    {
        public class CellDetails : MessageBase
        {

            public string CellName;
            /// <summary>
            /// Carried as a plain string alongside CellName, in that order.
            /// </summary>
            public string jsonConstructor;

            public override void Serialize(NetworkWriter writer)
            {
                writer.Write(CellName);
                writer.Write(jsonConstructor);
            }

            public override void Deserialize(NetworkReader reader)
            {
                CellName = reader.ReadString();
                jsonConstructor = reader.ReadString();
            }
        }
        public class CommandMessage : MessageBase
        {
            public uint GiverID;
            public uint Target;
            public string Action;

            public override void Serialize(NetworkWriter writer)
            {
                // Packed writes use a variable length, so small ids take fewer bytes than a fixed
                // 4-byte integer. The reader must use the matching ReadPackedUInt32.
                writer.WritePackedUInt32(GiverID);
                writer.WritePackedUInt32(Target);
                writer.Write(Action);

            }

            public override void Deserialize(NetworkReader reader)
            {
                GiverID = reader.ReadPackedUInt32();
                Target = reader.ReadPackedUInt32();
                // Action is read last because Serialize writes it after both ids.
                Action = reader.ReadString();
            }
        }
    }
}
