/*
 * String constants naming why an event happened, mostly the source of a reward, chest or box. Like
 * other const fields, they are compiled into their callers. Chest sources share a chest_ prefix
 * and box sources share a box_ prefix.
 */
namespace MS.Data.Entity.Stats
{
    using System;

    [Serializable]
    public struct Reasons
    {
        /// <summary>
        /// Three chest tiers, from common to rare.
        /// </summary>
        public const string ChestCommon = "chest_common";
        public const string ChestUncommon = "chest_uncommon";
        public const string ChestRare = "chest_rare";

        public const string Conversion = "conversion";
        public const string RewardScreenAd = "reward_screen_ad";
        public const string RewardScreen = "reward_screen";
        public const string LevelUp = "level_up";
        public const string DailyGoal = "daily_goal";
        public const string SkipRepair = "skip_repair";
        public const string GoalsReroll = "goals_reroll";
        public const string VideoBox = "video_box";
        public const string ConnectionLost = "connection_lost";

        public const string ChestDaily = "chest_daily";

        public const string ChestUpgrade = "chest_upgrade";

        public const string ChestDeathmatch = "chest_deathmatch";

        public const string ChestPlanesGold = "chest_planes_gold";
        public const string ChestUpgradesGold = "chest_upgrades_gold";

        /// <summary>
        /// The value uses the chest_ prefix even though the member is named BoxReroll.
        /// </summary>
        public const string BoxReroll = "chest_reroll";

        public const string Left = "left";

        public const string Fuse = "fuse";

        public const string BoxSmall = "box_small";

        public const string BoxLarge = "box_large";

        public const string BoxElite = "box_elite";

        /// <summary>
        /// The value puts box first, matching the other box_ reasons.
        /// </summary>
        public const string FirstTutorialBox = "box_first_tutorial";
    }
}
