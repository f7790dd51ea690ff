/*
 * Packs a mission tuning record into a fixed byte layout and rebuilds it from one. The record is
 * keyed by id, game mode and rank, and carries two float rates and two box token counts. Serialize
 * and Deserialize share one field order and width sequence: int, byte, byte, float, float, ushort,
 * ushort. That makes 4+1+1+4+4+2+2 = 18 bytes for every record.
 */
using System;
using System.IO;

namespace MS.Data.Entity
{
    [Serializable]
    public class MissionRank : SerializableEntity
    {
        public int Id { get; set; }
        public GameMode Mode { get; set; }
        public Rank Rank { get; set; }
        public float EnemyPlanesRate { get; set; }
        public float EnemyBaseRate { get; set; }
        public ushort SmallBoxTokens { get; set; }
        /// <summary>
        /// Stored as a ushort, so the token count ranges from 0 to 65535 and takes 2 bytes on the
        /// wire.
        /// </summary>
        public ushort LargeBoxtokens { get; set; } 

        /// <summary>
        /// Each MissionRank instance creates its own Random, and it is not part of the serialized
        /// data.
        /// </summary>
        Random rnd = new Random();

        public override byte[] Serialize()
        {
            using (MemoryStream stream = new MemoryStream())
            {
                BinaryWriter writer = new BinaryWriter(stream);
                writer.Write(Id);
                writer.Write((byte)Mode);
                // Mode and Rank each occupy a single byte, so only the low byte of each enum value
                // is written.
                writer.Write((byte)Rank);
                writer.Write(EnemyPlanesRate);
                writer.Write(EnemyBaseRate);
                writer.Write(SmallBoxTokens);
                writer.Write(LargeBoxtokens);

                writer.Flush();
                return stream.ToArray();
            }
        }        

        public static MissionRank Deserialize(byte[] param)
        {           
            try
            {
                MissionRank target = new MissionRank();

                using (BinaryReader reader = new BinaryReader(new MemoryStream(param)))
                {
                    target.Id = reader.ReadInt32();
                    target.Mode = (GameMode)reader.ReadByte();
                    // The casts accept any byte value, whether or not it matches a declared enum
                    // member.
                    target.Rank = (Rank)reader.ReadByte();
                    target.EnemyPlanesRate = reader.ReadSingle();
                    target.EnemyBaseRate = reader.ReadSingle();
                    target.SmallBoxTokens = reader.ReadUInt16();
                    target.LargeBoxtokens = reader.ReadUInt16();

                    return target;
                }
            }
            catch (Exception e)
            {
                // Wraps any read failure, such as input shorter than 18 bytes, with the original
                // exception kept as the inner exception.
                throw new Exception("MissionRank deserialization error", e);
            }
        }

        /// <summary>
        /// Pairs an optional box type with an integer weight, and nothing here writes it to the
        /// byte layout.
        /// </summary>
        class BoxRouletteItem
        {
            public Boxes.BoxType? Type { get; set; }
            public int Weight { get; set; }
        }
    }
}
