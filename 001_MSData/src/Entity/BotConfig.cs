/*
 * Holds the settings for a bot: three plane identifiers, a behaviour, firing and bombing
 * parameters and a game mode. Serialize writes them into a packed 40-byte little-endian record and
 * Deserialize rebuilds an instance from one. Each enum is stored as one byte and cast back on
 * reading. The two methods must list the fields in the same order, because nothing in the record
 * marks where one field ends and the next begins.
 */
using System;
using System.IO;

namespace MS.Data.Entity
{
    public class BotConfig : SerializableEntity
    {
        public int Id { get; set; }
        public int Plane1Id { get; set; }
        public int Plane2Id { get; set; }
        public int Plane3Id { get; set; }
        public BotBehaviour Behaviour { get; set; }
        public float StartFireRadius { get; set; }
        public Byte StartFireCone { get; set; }
        public float RandomMovementRadius { get; set; }
        public float MinFireTime { get; set; }
        public float BombingHeight { get; set; }
        public Byte BombingDuration { get; set; }
        public float BombingTimeError { get; set; }
        public GameMode GameMode { get; set; }

        public override byte[] Serialize()
        {
            using (var ms = new MemoryStream())
            {
                BinaryWriter bw = new BinaryWriter(ms);
                bw.Write(Id);
                bw.Write(Plane1Id);
                bw.Write(Plane2Id);
                bw.Write(Plane3Id);
                // The enum is narrowed to a single byte, so only its low eight bits are written.
                bw.Write((byte)Behaviour);
                bw.Write(StartFireRadius);
                // Bytes go out unconverted, so this field takes one byte between two four-byte
                // floats.
                bw.Write(StartFireCone);
                bw.Write(RandomMovementRadius);
                bw.Write(MinFireTime);
                bw.Write(BombingHeight);
                bw.Write(BombingDuration);
                bw.Write(BombingTimeError);
                // The total is 16 bytes of IDs, then 1 + 4 + 1 + 4 + 4 + 4 + 1 + 4 + 1, giving 40
                // bytes.
                bw.Write((byte)GameMode);

                bw.Flush();
                return ms.ToArray();
            }
        }

        /// <summary>
        /// Mirrors Serialize field by field; a buffer shorter than 40 bytes throws
        /// EndOfStreamException before the method returns.
        /// </summary>
        public static BotConfig Deserialize(byte[] param)
        {
            BotConfig config = new BotConfig();
            using (var ms = new MemoryStream(param))
            using (BinaryReader br = new BinaryReader(ms))
            {
                config.Id = br.ReadInt32();
                config.Plane1Id = br.ReadInt32();
                config.Plane2Id = br.ReadInt32();
                config.Plane3Id = br.ReadInt32();
                // Any byte value is accepted, even one that matches no named BotBehaviour member.
                config.Behaviour = (BotBehaviour)br.ReadByte();
                config.StartFireRadius = br.ReadSingle();
                config.StartFireCone = br.ReadByte();
                config.RandomMovementRadius = br.ReadSingle();
                config.MinFireTime = br.ReadSingle();
                config.BombingHeight = br.ReadSingle();
                config.BombingDuration = br.ReadByte();
                config.BombingTimeError = br.ReadSingle();
                config.GameMode = (GameMode)br.ReadByte();
                return config;
            }
        }
    }
}
