/*
 * Holds per-level evolution data for a plane: stat multipliers, upgrade slots, evolution cost and
 * repair cost. It packs this data into bytes and back. There are no strings or nested objects, so
 * every record has the same size: 4+4+1 bytes, three 4-byte floats, then 1+2+1+4+1+4+4 bytes, 38
 * bytes in all. Serialize and Deserialize share one field order, so any change must go into both.
 */
using System;
using System.IO;

namespace MS.Data.Entity
{
    [Serializable] 
    public class PlaneEvolution : SerializableEntity
    {
        public int Id { get; set; }
        public int PlaneId { get; set; }
        public byte PlaneLevel { get; set; }
        public float HealthMult { get; set; }
        public float SpeedMult { get; set; }
        public float DamageMult { get; set; }
        public byte UpgradeSlots { get; set; }
        public UInt16 NextEvolveCards { get; set; }
        public Currency Currency { get; set; }
        public int Price { get; set; }
        public Currency RepairCurrency { get; set; }
        public int RepairPrice { get; set; }
        public int RepairSeconds { get; set; }

        /// <summary>
        /// Writes the fields in declaration order; each of the two Currency enums takes one byte.
        /// </summary>
        public override byte[] Serialize()
        {
            using(var stream = new MemoryStream())
            using (var writer = new BinaryWriter(stream))
            {
                writer.Write(Id);
                writer.Write(PlaneId);
                writer.Write(PlaneLevel);
                writer.Write(HealthMult);
                writer.Write(SpeedMult);
                writer.Write(DamageMult);
                writer.Write(UpgradeSlots);
                writer.Write(NextEvolveCards);
                writer.Write((byte)Currency);
                writer.Write(Price);
                writer.Write((byte)RepairCurrency);
                writer.Write(RepairPrice);
                writer.Write(RepairSeconds);

                writer.Flush();
                return stream.ToArray();
            }
            
        }

        /// <summary>
        /// Needs at least 38 bytes. Extra trailing bytes are ignored, and fewer bytes end in
        /// EndOfStreamException.
        /// </summary>
        public static PlaneEvolution Deserialize(byte[] param)
        {
            var evolution = new PlaneEvolution();

            using (var reader = new BinaryReader(new MemoryStream(param)))
            {
                evolution.Id = reader.ReadInt32();
                evolution.PlaneId = reader.ReadInt32();
                evolution.PlaneLevel = reader.ReadByte();
                evolution.HealthMult = reader.ReadSingle();
                evolution.SpeedMult = reader.ReadSingle();
                evolution.DamageMult = reader.ReadSingle();
                evolution.UpgradeSlots = reader.ReadByte();
                // Reads the UInt16 as signed and casts it back, so values above 32767 are restored
                // unchanged.
                evolution.NextEvolveCards = (ushort)reader.ReadInt16();
                evolution.Currency = (Currency)reader.ReadByte();
                evolution.Price = reader.ReadInt32();
                evolution.RepairCurrency = (Currency)reader.ReadByte();
                evolution.RepairPrice = reader.ReadInt32();
                evolution.RepairSeconds = reader.ReadInt32();
            }

            return evolution;
        }
    }
}
