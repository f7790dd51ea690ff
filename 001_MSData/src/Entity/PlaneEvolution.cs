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
        /// Fixed layout of 44 bytes: four Int32, two single bytes, three 4-byte floats, one UInt16,
        /// two currency bytes, and two more Int32.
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
                // Written as UInt16 and read back through Int16. The cast restores values above
                // 32767.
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
        /// Must read the fields in the same order as Serialize. Fewer than 44 bytes throws
        /// EndOfStreamException.
        /// </summary>
        public static PlaneEvolution Deserialize(byte[] param)
        {
            var offer = new PlaneEvolution();

            using (var reader = new BinaryReader(new MemoryStream(param)))
            {
                offer.Id = reader.ReadInt32();
                offer.PlaneId = reader.ReadInt32();
                offer.PlaneLevel = reader.ReadByte();
                offer.HealthMult = reader.ReadSingle();
                offer.SpeedMult = reader.ReadSingle();
                offer.DamageMult = reader.ReadSingle();
                offer.UpgradeSlots = reader.ReadByte();
                offer.NextEvolveCards = (ushort)reader.ReadInt16();
                offer.Currency = (Currency)reader.ReadByte();
                offer.Price = reader.ReadInt32();
                offer.RepairCurrency = (Currency)reader.ReadByte();
                offer.RepairPrice = reader.ReadInt32();
                offer.RepairSeconds = reader.ReadInt32();
            }

            return offer;
        }
    }
}
