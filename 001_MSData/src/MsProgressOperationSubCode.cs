/*
 * Numbers the progress operations. A request puts one of these in OperationSubCode alongside
 * MsOperationCode.ProgressOperationCode and a BackEndEndpoints route; WatchAdForBoxRequest does
 * this with 50, 74 and Ad/WatchAdForBox. Values are explicit and have gaps. Every number below 108
 * that is missing here, except 32, is used by WwGameOperationSubCode or WwRuntimeOperationSubCode.
 * Only 7 and 8 appear both here and in WwGameOperationSubCode.
 */
using System;

namespace MS.Data
{
    /// <summary>
    /// They are Int16, the type of RegisterProgressHandler's operationSubCode parameter. That
    /// method takes no operation code, so two progress sub codes with the same value could not be
    /// told apart there.
    /// </summary>
    public struct MsProgressOperationSubCode
    {
        public const Int16 Initialization               = 1;

        public const Int16 GetStorage                   = 2;
        public const Int16 GetCurrentStorageVersion     = 3;

        public const Int16 Buy                          = 7;

        public const Int16 EndSession                   = 8;

        public const Int16 GetGameData                  = 9;

        public const Int16 GetGameParameters            = 10;

        public const Int16 GetBots                      = 21;

        public const Int16 GiveFightRewards             = 28;

        /// <summary>
        /// ChangePlayerStatus 30 and UpdatePlayerStatus 93 are separate codes;
        /// UpdatePlayerStatusRequest sends 93.
        /// </summary>
        public const Int16 ChangePlayerStatus           = 30;

        public const Int16 SendNotoficationToPlayer     = 33;

        public const Int16 FriendRequest                = 34;
        public const Int16 GetFriendsRequest            = 35;
        public const Int16 PlayerJoinedFireteam         = 38;
        public const Int16 PlayerLeftFireteam           = 39;

        public const Int16 ResetAllOnline               = 41;

        public const Int16 PlayerIsReadyToStartMatch    = 42;

        public const Int16 GetMailRequest               = 46;

        public const Int16 RemoveConsumable             = 49;

        /// <summary>
        /// UpdateDailyGoal and MsOperationCode.ProgressOperationCode are both 50, but they fill
        /// different request fields: OperationSubCode and OperationCode.
        /// </summary>
        public const Int16 UpdateDailyGoal              = 50;
        public const Int16 ClaimDailyGoalGift           = 52;

        public const Int16 Evolve                       = 53;

        /// <summary>
        /// Codes with an Http suffix are separate numbers from similar plain ones; for example,
        /// GetStorage is 2 and GetStorageHttp is 56.
        /// </summary>
        public const Int16 GetPlayerHttp                = 54;
        public const Int16 GetPlayerStatus              = 55;
        public const Int16 GetStorageHttp               = 56;
        public const Int16 IsOnServiceHttp              = 57;
        public const Int16 GetServerConfigurationsHttp  = 58;

        public const Int16 OpenBox                      = 59;

        public const Int16 GetAuthToken                 = 60;

        public const Int16 DestroyedPlanes              = 61;

        public const Int16 InstantRepair                = 62;
        public const Int16 ClaimRepair                  = 63;

        public const Int16 Upgrade                      = 64;

        public const Int16 CreateChatMessageHttp        = 65;
        public const Int16 GetChatHttp                  = 66;

        public const Int16 ChangeName                   = 67;

        public const Int16 UpdateRating                 = 68;

        public const Int16 ChangeBalanceHttp            = 69;

        /// <summary>
        /// Each of 70 to 74 is set by the WatchAdFor request class of the same name.
        /// </summary>
        public const Int16 WatchAdForResources          = 70;
        public const Int16 WatchAdForRepair             = 71;
        public const Int16 WatchAdForDailyGoals         = 72;
        public const Int16 WatchAdForPrize              = 73;
        public const Int16 WatchAdForBox                = 74;

        public const Int16 GetPlayerRatingHttp          = 75;

        public const Int16 SendStat                     = 78;

        public const Int16 GetAccounts                  = 82;

        public const Int16 GetExternalAccountsFromMaster = 83;
        public const Int16 GetGuestIdFromMaster         = 84;
        public const Int16 LinkAccountOnMaster          = 85;
        public const Int16 LinkAccount                  = 86;
        public const Int16 UnlinkAccountOnMaster        = 87;
        public const Int16 UnlinkAccount                = 88;

        public const Int16 GetBackendHttp               = 89;

        public const Int16 PingRegionHttp               = 90;

        public const Int16 UpdatePlayersCount           = 91;

        public const Int16 GetPlayerIdHttp              = 92;

        public const Int16 UpdatePlayerStatus           = 93;

        public const Int16 GetShortPlayerInfo           = 94;
        public const Int16 GetShortPlayerInfoList       = 95;
        public const Int16 InstallUpgradeCard           = 96;
        public const Int16 RemoveUpgradeCard            = 97;
        public const Int16 FuseUpgradeCard              = 98;

        public const Int16 UpdateTutorialStep           = 99;

        public const Int16 OpenBoxInNewWay              = 100;
        public const Int16 ClaimBoxItems                = 101;

        public const Int16 GetOnline                    = 102;
        public const Int16 ActualizeServer              = 103;

        public const Int16 OpenBoxInNewWayAdmin            = 104;
        
        /// <summary>
        /// A new progress code needs a number unused in all three sub code structs. 32 and 109 are
        /// free, while 105 to 107 and 110 belong to WwGameOperationSubCode.
        /// </summary>
        public const Int16 GetGameModeIncome            = 108;

    }
}
