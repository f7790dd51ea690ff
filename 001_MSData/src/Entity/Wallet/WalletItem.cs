/*
 * One wallet entry: a currency id and an unsigned quantity, written as two four-byte fields in
 * that order. This is the same byte layout as CurrencyValue.
 */
using System;
using System.IO;

namespace MS.Data.Entity.Wallet
{
    [Serializable]
    public class WalletItem : SerializableEntity
    {
        public int CurrencyId { get; set; }
        public uint Quantity { get; set; }

        /// <summary>
        /// Resolved from storage by MsStorage.SetPlayerStaticData; not on the wire.
        /// </summary>
        public CurrencyNew Currency { get; set; }

        public override byte[] Serialize()
        {
            using (MemoryStream stream = new MemoryStream())
            {
                BinaryWriter writer = new BinaryWriter(stream);
                writer.Write(CurrencyId);
                // Because Currency is never written, an item coming back through Deserialize
                // always has Currency null until something sets it.
                writer.Write(Quantity);

                writer.Flush();
                return stream.ToArray();
            }
        }

        public static WalletItem Deserialize(byte[] param)
        {
            try
            {
                WalletItem target = new WalletItem();

                using (BinaryReader reader = new BinaryReader(new MemoryStream(param)))
                {
                    target.CurrencyId = reader.ReadInt32();
                    target.Quantity = reader.ReadUInt32();

                    return target;
                }
            }
            catch (Exception e)
            {
                // Read failures, including a buffer under eight bytes, are rethrown wrapped, with
                // the original as InnerException.
                throw new Exception("WalletItem deserialization error", e);
            }
        }
    }
}
