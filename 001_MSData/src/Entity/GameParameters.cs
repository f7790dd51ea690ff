/*
 * Holds a game mode's settings together with the running match state, and moves all of it over the
 * wire in one fixed field order. Serialize writes the scalar settings, then the status, end
 * reason, winner and team health values. After those come the player, statistics and schedule
 * lists through the list extension, and finally the map as a length-prefixed record; Deserialize
 * reads exactly that sequence. GetPlayer and IsSinglePlayerMode answer questions about the decoded
 * state without changing it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using MS.Data.Extensions;

namespace MS.Data.Entity
{
    /// <summary>
    /// Settings of one game mode as a storage row, and the live state of a match built from them,
    /// which the room sends to its players.
    /// </summary>
    [Serializable]
    public class GameParameters : SerializableEntity
    {
        public int Id { get; set; }
        public GameMode Mode { get; set; }
        public byte MinPlanesCount { get; set; }
        public byte MaxPlanesCount { get; set; }
        public float HangarHealth { get; set; }
        public byte HangarsCount { get; set; }
        public bool BotsTargetPlayer { get; set; }
        public int IncomeCooldown { get; set; }

        public GameStatus GameStatus { get; set; }
        public GameStatus PrevGameStatus { get; set; }
        public MatchEndReason EndReason { get; set; }
        public Team WinnerTeam { get; set; }
        public int TeamAHealth { get; set; }
        public int TeamBHealth { get; set; }
        public int TotalPlayersHealth { get; set; }
        public List<PlayerGameData> Players { get; set; } = new List<PlayerGameData>();
        public List<GameStatistics> Statistics { get; set; } = new List<GameStatistics>();
        public List<Schedule> Schedules { get; set; } = new List<Schedule>();

        /// <summary>
        /// The map of the match; its Name is the scene that the players load.
        /// </summary>
        public Map MapData { get; set; }

        public PlayerGameData GetPlayer(byte uniqueIndex)
        {
            // Looks up a player by PlayerUniqueIndex with a linear scan. It returns null when no
            // player matches, and the first one if several share the index.
            return Players.FirstOrDefault(p => p.PlayerUniqueIndex == uniqueIndex);
        }

        /// <summary>
        /// True only for SinglePlay and SinglePlayDeathMatch; every other mode gives false.
        /// </summary>
        public bool IsSinglePlayerMode()
        {
            return Mode == GameMode.SinglePlay || Mode == GameMode.SinglePlayDeathMatch;
        }

        public override byte[] Serialize()
        {
            using (MemoryStream stream = new MemoryStream())
            {
                BinaryWriter writer = new BinaryWriter(stream);
                writer.Write(Id);
                // Enums such as Mode, the two statuses, EndReason and WinnerTeam are written as
                // single bytes and cast back on reading.
                writer.Write((byte)Mode);
                writer.Write(MinPlanesCount);
                writer.Write(MaxPlanesCount);
                // HangarHealth is a 4-byte float, matched by ReadSingle in Deserialize.
                writer.Write(HangarHealth);
                writer.Write(HangarsCount);
                writer.Write(BotsTargetPlayer);
                writer.Write(IncomeCooldown);
                writer.Write((byte)GameStatus);
                writer.Write((byte)PrevGameStatus);
                writer.Write((byte)EndReason);
                writer.Write((byte)WinnerTeam);
                writer.Write(TeamAHealth);
                writer.Write(TeamBHealth);
                writer.Write(TotalPlayersHealth);
                // The three lists are written back to back, so their order here must match the
                // ReadList calls in Deserialize.
                writer.WriteList(Players);
                writer.WriteList(Statistics);
                writer.WriteList(Schedules);
                // The map comes last as an Int32 length and its bytes, so Deserialize can hand
                // Map.Deserialize exactly that slice.
                if (MapData != null)
                {
                    byte[] map = MapData.Serialize();
                    writer.Write(map.Length);
                    writer.Write(map, 0, map.Length);
                }
                else
                {
                    // A zero length stands for a missing map, and Deserialize then leaves MapData
                    // null.
                    writer.Write(0);
                }

                writer.Flush();
                return stream.ToArray();
            }
        }

        public static GameParameters Deserialize(byte[] param)
        {
            try
            {
                GameParameters target = new GameParameters();

                using (BinaryReader reader = new BinaryReader(new MemoryStream(param)))
                {
                    target.Id = reader.ReadInt32();
                    target.Mode = (GameMode)reader.ReadByte();
                    target.MinPlanesCount = reader.ReadByte();
                    target.MaxPlanesCount = reader.ReadByte();
                    target.HangarHealth = reader.ReadSingle();
                    target.HangarsCount = reader.ReadByte();
                    target.BotsTargetPlayer = reader.ReadBoolean();
                    target.IncomeCooldown = reader.ReadInt32();
                    // Each read must line up with the same field's bytes in Serialize. Swapping
                    // two reads of equal size would assign values to the wrong fields without any
                    // error.
                    target.GameStatus = (GameStatus)reader.ReadByte();
                    target.PrevGameStatus = (GameStatus)reader.ReadByte();
                    target.EndReason = (MatchEndReason)reader.ReadByte();
                    target.WinnerTeam = (Team)reader.ReadByte();
                    target.TeamAHealth = reader.ReadInt32();
                    target.TeamBHealth = reader.ReadInt32();
                    target.TotalPlayersHealth = reader.ReadInt32();
                    // The lists read here replace the empty defaults from the property
                    // initializers.
                    target.Players = reader.ReadList<PlayerGameData>();
                    target.Statistics = reader.ReadList<GameStatistics>();
                    target.Schedules = reader.ReadList<Schedule>();
                    int length = reader.ReadInt32();
                    if (length > 0) target.MapData = Map.Deserialize(reader.ReadBytes(length));

                    return target;
                }
            }
            catch (Exception e)
            {
                // Any failure in the scalar reads, the list reads or the nested map ends here,
                // wrapped with the original as the inner exception.
                throw new Exception("GameParameters deserialization error", e);
            }
        }
    }
}
