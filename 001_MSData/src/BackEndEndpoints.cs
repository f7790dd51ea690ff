/*
 * Holds the backend routes as relative "Controller/Action" strings. Each request class copies one
 * into its EndPoint field, along with MsOperationCode.ProgressOperationCode, a sub code from
 * MsProgressOperationSubCode and RequestDestination.BackEnd. WatchAdForBoxRequest, for example,
 * uses Ad/WatchAdForBox with sub code 74. So a route that is added or renamed usually means
 * touching its sub code and its request class too. The region blocks only group the source and add
 * nothing to any path.
 */
namespace MS.Data
{
    /// <summary>
    /// Has only const members, so no instance is needed. Const strings are copied into calling
    /// assemblies at build time, so those assemblies must be rebuilt when a path changes.
    /// </summary>
    public struct BackEndEndpoints
    {
        public const string CreateStorage = "Storage/CreateStorage";

        #region Auth
        /// <summary>
        /// This region mixes the Player and Server controllers.
        /// </summary>
        public const string GetPlayer = "Player/GetPlayer";
        public const string GetPlayerStatus = "Player/GetPlayerStatus";
        public const string GetServerConfigurations = "Server/GetConfigurations";
        #endregion

        public const string CreateChatMessage   = "Chat/CreateMessage";
        public const string GetChat             = "Chat/GetChat";

        public const string ChangeBalance       = "Storage/ChangeBalance";

        public const string EndSession          = "LoadingScreen/EndSession";
        public const string Initialization      = "LoadingScreen/Initialization";

        public const string GetPlayerRating     = "Rating/GetPlayerRating";
        public const string GetPlayerId         = "Player/GetPlayerId";
        public const string UpdatePlayerStatus  = "Player/UpdatePlayerStatus";
        public const string GetShortPlayerInfo  = "Player/GetShortPlayerInfo";
        public const string GetShortPlayerInfoList = "Player/GetShortPlayerInfoList";

        #region LoadingScreen
        /// <summary>
        /// LinkAccountRequest points at LoadingScreen/LinkAccount, while LinkAccount in the next
        /// region points at Region/LinkAccount; despite the similar names, these are two different
        /// routes.
        /// </summary>
        public const string LinkAccountRequest  = "LoadingScreen/LinkAccount";
        public const string GetAccounts         = "LoadingScreen/GetAccounts";
        #endregion

        #region ExternalAccounts
        public const string GetExternalAccounts     = "Region/GetExternalAccounts";
        public const string GetGuestId              = "Region/GetGuestId";
        public const string UnlinkAccount           = "Region/UnlinkAccount";
        public const string LinkAccount             = "Region/LinkAccount";
        #endregion

        #region ChangeRegion
        public const string GetAuthToken = "Region/GetAuthToken";
        public const string IsOnService = "Region/IsOnService";
        public const string PingRegion = "Region/PingRegion";
        public const string GetBackEnd = "Region/GetBackEnd";
        public const string UpdatePlayersCount = "Region/UpdatePlayersCount";
        /// <summary>
        /// SlackBotMessageMaster and SlackBotMessageBackend hold the same path, so which constant a
        /// caller picks does not change the string sent.
        /// </summary>
        public const string SlackBotMessageMaster = "Tool/SlackBotMessage";
        #endregion

        public const string SlackBotMessageBackend = "Tool/SlackBotMessage";

        public const string DestroyedPlanes     = "Gameplay/DestroyedPlanes";
        public const string GetBots             = "Gameplay/GetBots";
        public const string GetGameParameters   = "Gameplay/GetGameParameters";
        public const string GetPlayerGameData   = "Gameplay/GetPlayerGameData";
        public const string GiveFightRewards    = "Gameplay/GiveFightRewards";
        public const string RemoveConsumable    = "Gameplay/RemoveConsumable";
        public const string UpdateDailyGoal     = "Gameplay/UpdateDailyGoal";
        public const string UpdateRating        = "Gameplay/UpdateRating";

        public const string ChangeName          = "Hangar/ChangeName";
        public const string ClaimDailyGoalGift  = "Hangar/ClaimDailyGoalGift";
        public const string ClaimRepairComplete = "Hangar/ClaimRepairComplete";
        public const string Evolve              = "Hangar/Evolve";
        public const string InstantRepair       = "Hangar/InstantRepair";
        public const string OpenBox             = "Hangar/OpenBox";
        public const string OpenBoxInNewWay     = "Hangar/OpenBoxInNewWay";
        public const string ClaimBoxItems       = "Hangar/ClaimBoxItems";
        public const string Upgrade             = "Hangar/Upgrade";

        public const string Buy                 = "Hangar/Buy";
        public const string UpdateTutorialStep  = "Hangar/UpdateTutorialStep";

        /// <summary>
        /// The admin box route has its own sub code, OpenBoxInNewWayAdmin 104, separate from
        /// OpenBoxInNewWay 100.
        /// </summary>
        public const string OpenBoxInNewWayAdmin   = "Hangar/OpenBoxInNewWayAdmin";

        public const string GetGameModeIncome   = "Hangar/GetGameModeIncome";

        #region ad
        /// <summary>
        /// Each Ad route is set by the WatchAdFor request class of the same name, which pairs it
        /// with the sub code of that name, 70 to 74.
        /// </summary>
        public const string WatchAdForBox           = "Ad/WatchAdForBox";
        public const string WatchAdForDailyGoals    = "Ad/WatchAdForDailyGoals";
        public const string WatchAdForPrize         = "Ad/WatchAdForPrize";
        public const string WatchAdForRepair        = "Ad/WatchAdForRepair";
        public const string WatchAdForResources     = "Ad/WatchAdForResources";
        #endregion

        public const string ChangeStatus        = "Service/ChangeStatus";

        public const string ResetAllOnline      = "Service/ResetAllOnline";

        #region upgrade
        public const string InstallUpgradeCard  = "Upgrade/INstallUpgradeCard";
        public const string RemoveUpgradeCard   = "Upgrade/RemoveUpgradeCard";
        public const string FuseUpgradeCard     = "Upgrade/FuseUpgradeCard";
        #endregion

        public const string GetOnline           = "Server/GetOnline";
        public const string ActualizeServer     = "Server/ActualizeServer";

        /// <summary>
        /// GetStorageVersion is under the Region controller, while GetStorage and CreateStorage are
        /// under Storage.
        /// </summary>
        public const string GetStorageVersion   = "Region/GetStorageVersion";
        public const string GetStorage          = "Storage/GetStorage";
    }
}
