/*
 * Key strings for named parameter values, each spelled exactly like its constant; for example,
 * DailyGoalsCount is "DailyGoalsCount". Using these constants instead of literals turns a misspelt
 * key into a compile error. Renaming a constant keeps its old string. Editing a string changes the
 * key that is looked up, so whatever holds the values must use the new string too.
 */
namespace MS.Data.Entity
{
    /// <summary>
    /// A struct of consts only. Const strings are copied into calling assemblies at build time, so
    /// those assemblies must be rebuilt after a key string changes.
    /// </summary>
    public struct ParameterNames
    {
        public const string StorageVersion = "StorageVersion";
        public const string MaxPartUpgradeLevel = "MaxPartUpgradeLevel";
        public const string DefaultFirstRobotId = "DefaultFirstRobotId";

        public const string ServerTimeDelta = "ServerTimeDelta";

        public const string DefaultLeagueId = "DefaultLeagueId";
        public const string DefaultPlanes = "DefaultPlanes";
        public const string DailyGoalsCount = "DailyGoalsCount";
        public const string ScLevelKoeff = "ScLevelKoeff";
        public const string HcMvpPrize = "HcMvpPrize";
        public const string MaxPlaneLevel = "MaxPlaneLevel";

        public const string IsOnService = "IsOnService";

        public const string FireteamChatLimit = "FireteamChatLimit";
        public const string ClanChatLimit = "ClanChatLimit";
        public const string GlobalChatLimit = "GlobalChatLimit";

        public const string ChatMessageSymbolsLimit = "ChatMessageSymbolsLimit";

        public const string IgnoreTokenParam = "IgnoreTokenParam";

        public const string DefaultRating = "DefaultRating";

        /// <summary>
        /// Per-day limits for four ad kinds, named like four of the WatchAdFor routes: resources,
        /// repair, daily goals and prize.
        /// </summary>
        public const string MaxResourceAdWatchesPerDay = "MaxResourceAdWatchesPerDay";
        public const string MaxRepairAdWatchesPerDay = "MaxRepairAdWatchesPerDay";
        public const string MaxDailyGoalsAdWatchesPerDay = "MaxDailyGoalsAdWatchesPerDay";
        public const string MaxPrizeAdWatchesPerDay = "MaxPrizeAdWatchesPerDay";
        public const string ScForAdWatch = "ScForAdWatch";
        public const string HcForAdWatch = "HcForAdWatch";

        public const string RepairForAdChance = "RepairForAdChance";

        public const string BackEndId = "BackEndId";

        /// <summary>
        /// Fuse settings come in matching Common and Uncommon pairs: card count and price here, and
        /// currency in the next pair.
        /// </summary>
        public const string CommonCardsCountToFuse  = "CommonCardsCountToFuse";
        public const string UncommonCardsCountToFuse= "UncommonCardsCountToFuse";
        public const string CommonCardFusePrice     = "CommonCardFusePrice";
        public const string UncommonCardFusePrice   = "UncommonCardFusePrice";

        public const string CommonCardFuseCurrency  = "CommonCardFuseCurrency";
        public const string UncommonCardFuseCurrency= "UncommonCardFuseCurrency";

        public const string BoostersValue           = "BoostersValue";

        public const string LevelToShowRateUs = "LevelToShowRateUs";

        public const string GoogleAuthFileName = "GoogleAuthFileName";
        public const string GoogleApplicationName = "GoogleApplicationName";
        public const string GooglePackageName = "GooglePackageName";

        public const string DefaultHc = "DefaultHc";
        public const string DefaultSc = "DefaultSc";

        /// <summary>
        /// Tokens-to-open keys exist for the FirstTutorialBox, Small and Large box types; only
        /// Small also has a daily limit key.
        /// </summary>
        public const string FirstTutorialBoxTokensToOpenBox = "FirstTutorialBoxTokensToOpenBox";
        public const string SmallBoxTokensToOpenBox = "SmallBoxTokensToOpenBox";
        public const string LargeBoxTokensToOpenBox = "LargeBoxTokensToOpenBox";

        public const string SmallBoxTokensDailyLimit = "SmallBoxTokensDailyLimit";

        public const string GameModeIncomeStartsOnLevel = "GameModeIncomeStartsOnLevel";

        public const string SandboxFinish = "SandboxFinish";

        /// <summary>
        /// The two tutorial plane ids are separate keys, not a single list.
        /// </summary>
        public const string TutorialFirstPlaneId = "TutorialFirstPlaneId";

        public const string TutorialSecondPlaneId = "TutorialSecondPlaneId";

        public const string DefaultSmallTokens = "DefaultSmallTokens";
    }
}
