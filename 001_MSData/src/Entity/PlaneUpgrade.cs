/*
 * Holds one plane upgrade: its type, rarity, weight, target plane, two numeric values, five
 * per-slot flags and two text keys. It converts the upgrade to bytes and back. The binary order is
 * its own: Rarity and Weight come last, after the two strings. Serialize and Deserialize must be
 * kept in step with each other rather than with the property list.
 */
using System;
using System.IO;

namespace MS.Data.Entity
{
    [Serializable]
    public class PlaneUpgrade : SerializableEntity
    {
        public int Id { get; set; }
        public UpgradeType Type { get; set; }
        public Rarity Rarity { get; set; }
        public float Weight { get; set; }
        public int PlaneId { get; set; }
        public float Value1 { get; set; }
        public float Value2 { get; set; }
        public bool UseOnSlot1 { get; set; }
        public bool UseOnSlot2 { get; set; }
        public bool UseOnSlot3 { get; set; }
        public bool UseOnSlot4 { get; set; }
        public bool UseOnSlot5 { get; set; }        
        public string NameKey { get; set; }
        public string DescriptionKey { get; set; }

        /// <summary>
        /// The fixed prefix before NameKey is 22 bytes: an Int32 Id, a byte Type, an Int32 PlaneId,
        /// two floats and five one-byte flags. NameKey and DescriptionKey must be non-null, or
        /// BinaryWriter throws.
        /// </summary>
        public override byte[] Serialize()
        {
            using (var stream = new MemoryStream())
            using (var writer = new BinaryWriter(stream))
            {
                writer.Write(Id);                
                writer.Write((byte)Type);
                writer.Write(PlaneId);
                writer.Write(Value1);
                writer.Write(Value2);
                writer.Write(UseOnSlot1);
                writer.Write(UseOnSlot2);
                writer.Write(UseOnSlot3);
                writer.Write(UseOnSlot4);
                writer.Write(UseOnSlot5);
                writer.Write(NameKey);
                writer.Write(DescriptionKey);
                writer.Write((byte)Rarity);
                writer.Write(Weight);

                writer.Flush();
                return stream.ToArray();
            }

        }

        /// <summary>
        /// Mirrors Serialize field by field. An unknown byte value still casts to UpgradeType or
        /// Rarity without error, because enum casts are not range-checked.
        /// </summary>
        public static PlaneUpgrade Deserialize(byte[] param)
        {
            var upgrade = new PlaneUpgrade();

            using (var reader = new BinaryReader(new MemoryStream(param)))
            {
                upgrade.Id = reader.ReadInt32();
                upgrade.Type = (UpgradeType) reader.ReadByte();
                upgrade.PlaneId = reader.ReadInt32();
                upgrade.Value1 = reader.ReadSingle();
                upgrade.Value2 = reader.ReadSingle();
                upgrade.UseOnSlot1 = reader.ReadBoolean();
                upgrade.UseOnSlot2 = reader.ReadBoolean();
                upgrade.UseOnSlot3 = reader.ReadBoolean();
                upgrade.UseOnSlot4 = reader.ReadBoolean();
                upgrade.UseOnSlot5 = reader.ReadBoolean();
                upgrade.NameKey = reader.ReadString();
                upgrade.DescriptionKey = reader.ReadString();
                upgrade.Rarity = (Rarity) reader.ReadByte();
                // Weight is the last four bytes of the record.
                upgrade.Weight = reader.ReadSingle();
            }

            return upgrade;
        }
    }
}
