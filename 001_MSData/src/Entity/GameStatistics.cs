/*
 * Serializes one player's match result as a fixed 19-byte record, read back in the same order by
 * Deserialize. Index and team take one byte each, kills, deaths and buildings are Int32 values,
 * the winner flag is one byte and the place is an Int32.
 */
using System;
using System.IO;

namespace MS.Data.Entity
{
    /// <summary>
    /// One player's score in a match, as the match keeps it in GameParameters.Statistics.
    /// </summary>
    [Serializable]
    public class GameStatistics : SerializableEntity
    {
        public byte PlayerUniqueIndex { get; set; }
        public Team Team { get; set; }
        public int Kills { get; set; }
        public int Deaths { get; set; }
        public int BuildingsDestroyed { get; set; }
        public bool IsWinner { get; set; }
        public int Place { get; set; }

        public override byte[] Serialize()
        {
            using (MemoryStream stream = new MemoryStream())
            {
                BinaryWriter writer = new BinaryWriter(stream);
                // The index is written as a raw byte, so it keeps the full 0 to 255 range of the
                // property.
                writer.Write(PlayerUniqueIndex);
                writer.Write((byte)Team);
                writer.Write(Kills);
                writer.Write(Deaths);
                writer.Write(BuildingsDestroyed);
                writer.Write(IsWinner);
                // Adding up the sizes gives 1 + 1 + 4 + 4 + 4 + 1 + 4 = 19 bytes for every record,
                // whatever the values.
                writer.Write(Place);

                writer.Flush();
                return stream.ToArray();
            }
        }

        public static GameStatistics Deserialize(byte[] param)
        {
            try
            {
                GameStatistics target = new GameStatistics();

                using (BinaryReader reader = new BinaryReader(new MemoryStream(param)))
                {
                    target.PlayerUniqueIndex = reader.ReadByte();
                    target.Team = (Team)reader.ReadByte();
                    target.Kills = reader.ReadInt32();
                    target.Deaths = reader.ReadInt32();
                    target.BuildingsDestroyed = reader.ReadInt32();
                    target.IsWinner = reader.ReadBoolean();
                    target.Place = reader.ReadInt32();

                    return target;
                }
            }
            catch (Exception e)
            {
                // Input shorter than 19 bytes fails in one of the reads above and is wrapped here.
                throw new Exception("GameStatistics deserialization error", e);
            }
        }
    }
}
