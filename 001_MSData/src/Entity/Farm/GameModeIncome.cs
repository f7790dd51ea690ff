/*
 * Serializes the remaining seconds of a game-mode income as a single 4-byte little-endian Int32
 * and reads it back.
 */
using System;
using System.IO;

namespace MS.Data.Entity.Farm
{
    [Serializable]
    public class GameModeIncome : SerializableEntity
    {
        public int RemainingSeconds { get; set; }

        public override byte[] Serialize()
        {
            using (MemoryStream stream = new MemoryStream())
            {
                BinaryWriter writer = new BinaryWriter(stream);
                writer.Write(RemainingSeconds);

                // Flushing first makes ToArray see every byte written.
                writer.Flush();
                return stream.ToArray();
            }
        }

        public static GameModeIncome Deserialize(byte[] param)
        {
            try
            {
                GameModeIncome target = new GameModeIncome();

                using (BinaryReader reader = new BinaryReader(new MemoryStream(param)))
                {
                    // Fewer than 4 bytes of input makes ReadInt32 throw, which is wrapped below
                    // with the type name in the message.
                    target.RemainingSeconds = reader.ReadInt32();

                    return target;
                }
            }
            catch (Exception e)
            {
                throw new Exception("GameModeIncome deserialization error", e);
            }
        }
    }
}
