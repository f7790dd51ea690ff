/*
 * Moves the player's card record as Id, UpgradeCardId and PlayerPlaneId, each a four-byte int,
 * followed by the one-byte Slot: 13 bytes in all, read back in the same order. Card is never
 * written or read here, so it stays null on a deserialized instance.
 */
using System;
using System.IO;

namespace MS.Data.Entity.Upgrades
{
    /// <summary>
    /// A card the player owns. PlayerPlaneId 0 means the card is fitted to no plane.
    /// </summary>
    [Serializable]
    public class PlayerUpgradeCard : SerializableEntity
    {
        public int Id { get; set; }
        public int UpgradeCardId { get; set; }
        public int PlayerPlaneId { get; set; }
        /// <summary>
        /// Slot is a single byte, so slot numbers range from 0 to 255.
        /// </summary>
        public byte Slot { get; set; }

        /// <summary>
        /// Resolved from storage by MsStorage.SetPlayerStaticData; not on the wire.
        /// </summary>
        public UpgradeCard Card { get; set; }

        public override byte[] Serialize()
        {
            using (MemoryStream stream = new MemoryStream())
            {
                BinaryWriter writer = new BinaryWriter(stream);
                writer.Write(Id);
                writer.Write(UpgradeCardId);
                writer.Write(PlayerPlaneId);
                writer.Write(Slot);

                writer.Flush();
                return stream.ToArray();
            }
        }

        public static PlayerUpgradeCard Deserialize(byte[] param)
        {
            try
            {
                PlayerUpgradeCard target = new PlayerUpgradeCard();

                using (BinaryReader reader = new BinaryReader(new MemoryStream(param)))
                {
                    target.Id = reader.ReadInt32();
                    target.UpgradeCardId = reader.ReadInt32();
                    target.PlayerPlaneId = reader.ReadInt32();
                    target.Slot = reader.ReadByte();

                    return target;
                }
            }
            catch (Exception e)
            {
                // Any buffer shorter than 13 bytes fails on a read and is reported under this
                // message.
                throw new Exception("PlayerUpgradeCard deserialization error", e);
            }
        }
    }
}
