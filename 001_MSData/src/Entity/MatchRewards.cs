/*
 * Serializes a match reward as the rank byte, the SC, HC, experience and rating amounts, and the
 * list of currency values. Deserialize reads that same sequence back.
 */
using System;
using System.Collections.Generic;
using System.IO;
using MS.Data.Entity.Wallet;
using MS.Data.Extensions;

namespace MS.Data.Entity
{
    /// <summary>
    /// What a player gets for a match; Currencies holds the wallet currencies (box tokens) by id.
    /// </summary>
    [Serializable]
    public class MatchRewards : SerializableEntity
    {
        public Rank Rank { get; set; }
        public int SC { get; set; }
        public int HC { get; set; }
        public int Experience { get; set; }
        public int Rating { get; set; }
        public List<CurrencyValue> Currencies { get; set; } = new List<CurrencyValue>();

        public override byte[] Serialize()
        {
            using (MemoryStream stream = new MemoryStream())
            {
                BinaryWriter writer = new BinaryWriter(stream);
                // Rank takes one byte and is followed by four Int32 values, so the list starts at
                // byte offset 1 + 16 = 17.
                writer.Write((byte)Rank);
                writer.Write(SC);
                writer.Write(HC);
                writer.Write(Experience);
                writer.Write(Rating);
                // The currency list comes last and is written through the WriteList extension,
                // matched by ReadList in Deserialize.
                writer.WriteList(Currencies);

                writer.Flush();
                return stream.ToArray();
            }
        }

        public static MatchRewards Deserialize(byte[] param)
        {
            try
            {
                MatchRewards target = new MatchRewards();

                using (BinaryReader reader = new BinaryReader(new MemoryStream(param)))
                {
                    target.Rank = (Rank)reader.ReadByte();
                    target.SC = reader.ReadInt32();
                    target.HC = reader.ReadInt32();
                    target.Experience = reader.ReadInt32();
                    target.Rating = reader.ReadInt32();
                    // The list read here replaces the empty default list.
                    target.Currencies = reader.ReadList<CurrencyValue>();

                    return target;
                }
            }
            catch (Exception e)
            {
                // A failure in the fixed fields or in any currency entry is wrapped here with the
                // original as the inner exception.
                throw new Exception("MatchRewards deserialization error", e);
            }
        }
    }
}
