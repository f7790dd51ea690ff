/*
 * Holds the parameter keys attached to analytics events as string constants, in a struct that only
 * groups them. Because they are const, each value is copied into the code that uses it at compile
 * time, so a changed string only takes effect in assemblies rebuilt against it. Most keys are
 * lower snake_case.
 */
namespace MS.Data.Entity.Stats
{
    using System;

    [Serializable]
    public struct EventParametersNames
    {
        public const string CohortDay = "cohort_day";
        public const string PlayerTraffic = "player_traffic";
        /// <summary>
        /// IAP_purchased and Ads_watched keep capital letters, so any code matching these keys must
        /// use this exact spelling.
        /// </summary>
        public const string IapsPurchased = "IAP_purchased";
        public const string AdsWatched = "Ads_watched";
        public const string Screen = "screen";
        public const string Device = "device";
        public const string Country = "country";
        public const string Reason = "reason";
        public const string Value = "value";
        public const string Type = "type";
        public const string PlaneId = "plane_id";
        public const string PlayerLevel = "player_level";
        public const string PlayerNewLevel = "player_new_level";
        public const string EvolveLevel = "evolve_level";
        public const string SlotNumber = "slot_number";
        public const string CardId = "card_id";
        public const string CardType = "card_type";
        public const string IapId = "iap_id";
        public const string ConversionId = "conversion_id";
        public const string OldName = "old_name";
        public const string NewName = "new_name";
        public const string NBots = "n_bots";
        /// <summary>
        /// Camel-case key with no underscores, unlike its neighbours.
        /// </summary>
        public const string FriendsInGame = "FriendsInGame";
        public const string ConsumableId = "consumable_id";
        public const string KillerPlaneId = "killer_plane_id";
        public const string Weapon = "weapon";
        public const string MatchTime = "match_time";
        public const string PlanesLeft = "planes_left";
        public const string MissionRank = "mission_rank";
        public const string BoxId = "box_id";
        public const string ScValue = "sc_value";
        public const string FirstRewardId = "first_reward_id";
        public const string SecondsRewardId = "second_reward_id";
        public const string StepId = "step_id";
        public const string GoalId = "goal_id";

        /// <summary>
        /// Keys that describe a purchase: its price, currency and transaction id.
        /// </summary>
        public const string Price = "price";
        public const string Currency = "currency";
        public const string TransactionId = "transaction_id";

        /// <summary>
        /// Rarity and game mode keys, kept apart from the groups above.
        /// </summary>
        public const string Rarity = "rarity";
        public const string GameMode = "game_mode";
    }
}
