// Part of the stand-in for the game's server: its game data set, read from gamedata.json.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text.Json.Serialization.Metadata;
using MS.Data;
using MS.Data.Entity;
using MS.Data.Entity.Boxes;
using MS.Data.Entity.DailyGoals;

namespace GameServer
{
    /// <summary>
    /// The storage the clients download, and what only the server knows: each daily goal's gift,
    /// each box's contents and a match's rewards. The storage's daily goals are taken from Goals
    /// on loading.
    /// </summary>
    public class GameData
    {
        /// <summary>
        /// Enums by name, // comments allowed, and a member the entities lack is an error.
        /// </summary>
        public static readonly JsonSerializerOptions JsonOptions = new JsonSerializerOptions
        {
            ReadCommentHandling = JsonCommentHandling.Skip,
            UnmappedMemberHandling = JsonUnmappedMemberHandling.Disallow,
            Converters = { new JsonStringEnumConverter() },
            TypeInfoResolver = new DefaultJsonTypeInfoResolver { Modifiers = { AddAbilityWeapon } }
        };

        public MsStorage Storage { get; set; }
        public List<GoalForPlayer> Goals { get; set; }
        public Dictionary<BoxType, List<BoxItem>> BoxItems { get; set; }

        /// <summary>
        /// What a match gives for its result (SC, experience, rating), and the ranks a player's
        /// share of the enemy's planes' and base's health destroyed earns, with their box tokens.
        /// </summary>
        public Dictionary<MatchResult, MatchRewards> ResultRewards { get; set; }
        public List<MissionRank> MissionRanks { get; set; }

        /// <summary>
        /// What GetCurrentStorageVersionRequest answers; the blob carries the same DatabaseVersion.
        /// </summary>
        public string StorageVersion => Storage.DatabaseVersion;

        /// <summary>
        /// What GetStorageHttpRequest answers: the output of MsStorage.Serialize, which is compressed.
        /// </summary>
        public byte[] StorageBlob { get; private set; }

        public static GameData Load(string path)
        {
            GameData data = JsonSerializer.Deserialize<GameData>(File.ReadAllText(path), JsonOptions);
            data.Storage.DailyGoals = data.Goals.Select(g => g.DailyGoal).ToList();
            data.StorageBlob = data.Storage.Serialize();
            return data;
        }

        /// <summary>
        /// An ability's parameter blocks are typed PlaneParametersBase; "$type": "Weapon" marks the
        /// weapon the ability fires.
        /// </summary>
        private static void AddAbilityWeapon(JsonTypeInfo info)
        {
            if (info.Type != typeof(PlaneParametersBase)) return;
            info.PolymorphismOptions = new JsonPolymorphismOptions();
            info.PolymorphismOptions.DerivedTypes.Add(new JsonDerivedType(typeof(WeaponParameters), "Weapon"));
        }
    }
}
