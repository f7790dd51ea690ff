/*
 * Describes one kind of upgrade card and round-trips it with BinaryWriter. The order is Id, the
 * NameKey string, one byte each for Rarity, SuportedPlaneClasses and MinSlot, then three pairs of
 * a parameter byte and a float value, and the UniqueEffect byte last. Deserialize reads the same
 * sequence, so the writes and the reads must stay in identical order.
 */
using System;
using System.IO;

namespace MS.Data.Entity.Upgrades
{
    /// <summary>
    /// Upgrade card kind. Each of the three slots changes one parameter by Value percent; a slot
    /// with no parameter is None.
    /// </summary>
    [Serializable]
    public class UpgradeCard : SerializableEntity
    {
        public int Id { get; set; }
        public string NameKey { get; set; }
        public Rarity Rarity { get; set; }
        /// <summary>
        /// SuportedPlaneClasses is written as a single byte, so only the lowest eight bits of its
        /// value are kept on the wire.
        /// </summary>
        public SupportedPlaneClass SuportedPlaneClasses { get; set; }
        public byte MinSlot { get; set; }
        public UpgradeParameter Parameter1 { get; set; }
        public float Value1 { get; set; }
        public UpgradeParameter Parameter2 { get; set; }
        public float Value2 { get; set; }
        public UpgradeParameter Parameter3 { get; set; }
        public float Value3 { get; set; }
        public UpgradeUniqueEffect UniqueEffect { get; set; }

        public UniqueEffectParameters GetEffectParameters()
        {
            return new UniqueEffectParameters();
        }

        public override byte[] Serialize()
        {
            using (MemoryStream stream = new MemoryStream())
            {
                BinaryWriter writer = new BinaryWriter(stream);
                writer.Write(Id);
                // NameKey must be non-null here, because BinaryWriter throws on a null string.
                writer.Write(NameKey);
                writer.Write((byte)Rarity);
                writer.Write((byte)SuportedPlaneClasses);
                writer.Write(MinSlot);
                // Each slot is a parameter byte followed by its four-byte float. A None slot still
                // takes both, so every card has the same layout after NameKey.
                writer.Write((byte)Parameter1);
                writer.Write(Value1);
                writer.Write((byte)Parameter2);
                writer.Write(Value2);
                writer.Write((byte)Parameter3);
                writer.Write(Value3);
                writer.Write((byte)UniqueEffect);

                writer.Flush();
                return stream.ToArray();
            }
        }

        public static UpgradeCard Deserialize(byte[] param)
        {
            try
            {
                UpgradeCard target = new UpgradeCard();

                using (BinaryReader reader = new BinaryReader(new MemoryStream(param)))
                {
                    target.Id = reader.ReadInt32();
                    target.NameKey = reader.ReadString();
                    target.Rarity = (Rarity)reader.ReadByte();
                    target.SuportedPlaneClasses = (SupportedPlaneClass)reader.ReadByte();
                    target.MinSlot = reader.ReadByte();
                    target.Parameter1 = (UpgradeParameter)reader.ReadByte();
                    target.Value1 = reader.ReadSingle();
                    target.Parameter2 = (UpgradeParameter)reader.ReadByte();
                    target.Value2 = reader.ReadSingle();
                    target.Parameter3 = (UpgradeParameter)reader.ReadByte();
                    target.Value3 = reader.ReadSingle();
                    // UniqueEffect is read as the last byte; any data after it is ignored.
                    target.UniqueEffect = (UpgradeUniqueEffect)reader.ReadByte();

                    return target;
                }
            }
            catch (Exception e)
            {
                throw new Exception("UpgradeCard deserialization error", e);
            }
        }
    }
}
