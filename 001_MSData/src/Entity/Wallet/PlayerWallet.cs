/*
 * Keeps a list of WalletItem entries and answers per-currency questions by a linear search on
 * CurrencyId. Serialize and Deserialize pass the whole list through the WriteList and ReadList
 * extensions.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using MS.Data.Extensions;

namespace MS.Data.Entity.Wallet
{
    /// <summary>
    /// The player's amounts of the storage currencies (CurrencyNew), one item per currency.
    /// </summary>
    [Serializable]
    public class PlayerWallet : SerializableEntity
    {
        /// <summary>
        /// Starts empty, so a new wallet reports 0 for every currency.
        /// </summary>
        public List<WalletItem> Items { get; set; } = new List<WalletItem>();

        /// <summary>
        /// 0 when the player has no item of that currency.
        /// </summary>
        public uint GetAvailableQuantity(int currencyId)
        {
            // FirstOrDefault takes the first entry with that id, so if an id appears twice, only
            // the first quantity counts.
            WalletItem item = Items.FirstOrDefault(i => i.CurrencyId == currencyId);
            return item == null ? 0 : item.Quantity;
        }

        public bool IsCurrencyExists(int currencyId)
        {
            return Items.Any(i => i.CurrencyId == currencyId);
        }

        public override byte[] Serialize()
        {
            using (MemoryStream stream = new MemoryStream())
            {
                BinaryWriter writer = new BinaryWriter(stream);
                writer.WriteList(Items);

                writer.Flush();
                return stream.ToArray();
            }
        }

        public static PlayerWallet Deserialize(byte[] param)
        {
            PlayerWallet target = new PlayerWallet();

            using (BinaryReader reader = new BinaryReader(new MemoryStream(param)))
            {
                // This method adds no exception wrapping of its own, unlike the single-entity
                // Deserialize methods.
                target.Items = reader.ReadList<WalletItem>();

                return target;
            }
        }
    }
}
