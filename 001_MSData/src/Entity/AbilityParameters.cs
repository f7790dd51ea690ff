/*
 * Holds an ability's timing and ammunition values plus up to three replacement parameter blocks,
 * and turns them into bytes and back. Serialize writes the fixed fields, then each block through
 * WriteBlock. Deserialize reads the same fields in the same order and rebuilds each block through
 * ReadBlock, which picks the concrete type from a tag byte. Because an AbilityParameters can
 * itself be a block, reading can recurse into Deserialize.
 */
using System;
using System.IO;

namespace MS.Data.Entity
{
    /// <summary>
    /// An ability and up to three parameter blocks that replace the plane's own while the ability
    /// is active. Each block is written as an Int32 length (0 when absent), its ParametersType byte
    /// and its bytes.
    /// </summary>
    [Serializable]
    public class AbilityParameters : PlaneParametersBase
    {
        public int Id { get; set; }
        public AbilityType AbilityType { get; set; }
        public float ReloadTime { get; set; }
        public float Duration { get; set; }
        public short ReloadsCount { get; set; }
        public byte ClipSize { get; set; }
        public float FireRate { get; set; }

        public PlaneParametersBase PlaneParameters1 { get; set; }
        public PlaneParametersBase PlaneParameters2 { get; set; }
        public PlaneParametersBase PlaneParameters3 { get; set; }

        public override byte[] Serialize()
        {
            using (MemoryStream stream = new MemoryStream())
            {
                BinaryWriter writer = new BinaryWriter(stream);
                // The fixed part is 4+1+4+4+2+1+4 = 20 bytes; with no blocks, the three 4-byte
                // zero lengths make the whole record 32 bytes.
                writer.Write(Id);
                // The enum goes out as one byte and is cast back from that byte on read.
                writer.Write((byte)AbilityType);
                writer.Write(ReloadTime);
                writer.Write(Duration);
                writer.Write(ReloadsCount);
                writer.Write(ClipSize);
                writer.Write(FireRate);
                WriteBlock(writer, PlaneParameters1);
                WriteBlock(writer, PlaneParameters2);
                WriteBlock(writer, PlaneParameters3);

                writer.Flush();
                return stream.ToArray();
            }
        }

        public static AbilityParameters Deserialize(byte[] param)
        {
            AbilityParameters target = new AbilityParameters();

            using (BinaryReader reader = new BinaryReader(new MemoryStream(param)))
            {
                target.Id = reader.ReadInt32();
                target.AbilityType = (AbilityType)reader.ReadByte();
                target.ReloadTime = reader.ReadSingle();
                target.Duration = reader.ReadSingle();
                target.ReloadsCount = reader.ReadInt16();
                target.ClipSize = reader.ReadByte();
                target.FireRate = reader.ReadSingle();
                target.PlaneParameters1 = ReadBlock(reader);
                target.PlaneParameters2 = ReadBlock(reader);
                target.PlaneParameters3 = ReadBlock(reader);

                return target;
            }
        }

        /// <summary>
        /// Writes a null block as a lone Int32 0, with no tag.
        /// </summary>
        private static void WriteBlock(BinaryWriter writer, PlaneParametersBase block)
        {
            if (block == null)
            {
                writer.Write(0);
                return;
            }

            ParametersType type;
            // Each known subclass gets its own tag; any other type is tagged AbilityParameters and
            // is read back through this class's Deserialize.
            if (block is BodyParameters) type = ParametersType.BodyParameters;
            else if (block is FlightParameters) type = ParametersType.FlightParameters;
            else if (block is WeaponParameters) type = ParametersType.WeaponParameters;
            else type = ParametersType.AbilityParameters;

            byte[] bytes = block.Serialize();
            // The length is written before the tag but counts only the payload, so a 10-byte
            // payload takes 4 + 1 + 10 = 15 bytes.
            writer.Write(bytes.Length);
            writer.Write((byte)type);
            writer.Write(bytes, 0, bytes.Length);
        }

        private static PlaneParametersBase ReadBlock(BinaryReader reader)
        {
            int length = reader.ReadInt32();
            // A zero or negative length means no block, and no tag byte follows, matching
            // WriteBlock's null case.
            if (length <= 0) return null;

            ParametersType type = (ParametersType)reader.ReadByte();
            byte[] bytes = reader.ReadBytes(length);
            switch (type)
            {
                case ParametersType.BodyParameters:
                    return BodyParameters.Deserialize(bytes);
                case ParametersType.FlightParameters:
                    return FlightParameters.Deserialize(bytes);
                case ParametersType.WeaponParameters:
                    return WeaponParameters.Deserialize(bytes);
                case ParametersType.AbilityParameters:
                    return Deserialize(bytes);
                default:
                    // Fails on a tag outside the four known types rather than guessing a layout.
                    throw new Exception($"Unknown parameters type {type}");
            }
        }
    }
}
