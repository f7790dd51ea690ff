using System;
using System.IO;

namespace MS.Data.Entity
{
    /// <summary>
    /// Prices of one upgrade slot. PlaneId 0 is the default row for every plane; a row with a
    /// plane's own id wins over it (see MsStorage.GetUpgradeSlotPrice).
    /// </summary>
    [Serializable]
    public class UpgradeSlotPrice : SerializableEntity
    {
        public int PlaneId { get; set; }
        public byte Slot { get; set; }
        public Currency InstallUpgradeCardCurrency { get; set; }
        public float InstallUpgradeCardPrice { get; set; }
        public Currency RemoveUpgraedCardCurrency { get; set; }
        public float RemoveUpgradeCardPrice { get; set; }
        public Currency UpgradeCurrency { get; set; }
        public int UpgradePrice { get; set; }
        public Currency RerollCurrency { get; set; }

        /// <summary>
        /// The price of the first re-roll; GetRerollPrice grows it by this much with each re-roll done.
        /// </summary>
        public int RerollPrice { get; set; }

        /// <summary>
        /// The price of the next re-roll after rerollsCount re-rolls of the slot.
        /// </summary>
        public int GetRerollPrice(int rerollsCount)
        {
            return RerollPrice * (rerollsCount + 1);
        }

        public override byte[] Serialize()
        {
            using (MemoryStream stream = new MemoryStream())
            {
                BinaryWriter writer = new BinaryWriter(stream);
                writer.Write(PlaneId);
                writer.Write(Slot);
                writer.Write((byte)InstallUpgradeCardCurrency);
                writer.Write(InstallUpgradeCardPrice);
                writer.Write((byte)RemoveUpgraedCardCurrency);
                writer.Write(RemoveUpgradeCardPrice);
                writer.Write((byte)UpgradeCurrency);
                writer.Write(UpgradePrice);
                writer.Write((byte)RerollCurrency);
                writer.Write(RerollPrice);

                writer.Flush();
                return stream.ToArray();
            }
        }

        public static UpgradeSlotPrice Deserialize(byte[] param)
        {
            try
            {
                UpgradeSlotPrice target = new UpgradeSlotPrice();

                using (BinaryReader reader = new BinaryReader(new MemoryStream(param)))
                {
                    target.PlaneId = reader.ReadInt32();
                    target.Slot = reader.ReadByte();
                    target.InstallUpgradeCardCurrency = (Currency)reader.ReadByte();
                    target.InstallUpgradeCardPrice = reader.ReadSingle();
                    target.RemoveUpgraedCardCurrency = (Currency)reader.ReadByte();
                    target.RemoveUpgradeCardPrice = reader.ReadSingle();
                    target.UpgradeCurrency = (Currency)reader.ReadByte();
                    target.UpgradePrice = reader.ReadInt32();
                    target.RerollCurrency = (Currency)reader.ReadByte();
                    target.RerollPrice = reader.ReadInt32();

                    return target;
                }
            }
            catch (Exception e)
            {
                throw new Exception("UpgradeSlotPrice deserialization error", e);
            }
        }
    }
}
