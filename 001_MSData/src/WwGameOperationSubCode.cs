/*
 * Int16 sub codes for game events and requests, of the type RegisterEventHandler takes as
 * operationSubCode alongside an operation code. Apart from 7 and 8, which are also Buy and
 * EndSession in MsProgressOperationSubCode, no value here is used in the other two sub code
 * structs. So a sub code alone identifies an operation except at those two numbers.
 */
using System;

namespace MS.Data
{
    public struct WwGameOperationSubCode
    {
        /// <summary>
        /// Numbering starts at 4; 1 to 3 are taken in MsProgressOperationSubCode.
        /// </summary>
        public const Int16 GetGameDataEvent         = 4;
        public const Int16 CountdownEvent           = 5;
        public const Int16 PlayerIsReadyEvent       = 6;

        public const Int16 DamageEvent              = 7;
        public const Int16 DestroyEvent             = 8;

        public const Int16 RoundTimerEvent          = 11;

        public const Int16 PlaneDataEvent           = 12;

        public const Int16 FreezeCountdownEvent     = 13;

        public const Int16 SpawnedEvent             = 14;
        public const Int16 PlayerIsReadyToSpawnEvent = 15;

        public const Int16 GetRoomPlayers           = 16;

        public const Int16 GetSpawnRequest          = 17;

        public const Int16 ProjectileSpawnedEvent   = 18;
        public const Int16 DestructibleObjectDamageEvent = 19;
        public const Int16 DestructibleObjectDestroyedEvent = 20;

        public const Int16 SpawnBotEvent            = 22;

        public const Int16 PlayerLeftEvent          = 23;

        public const Int16 LinkBotEvent             = 24;

        public const Int16 ChatMessageEvent         = 25;
        public const Int16 ReloadingStartedEvent    = 26;
        public const Int16 AbilityActivatedEvent    = 27;

        public const Int16 LevelGainedEvent         = 29;

        public const Int16 FightRewardsEvent        = 31;

        public const Int16 LinkAAEvent              = 44;
        public const Int16 GunShootEvent            = 45;
        
        public const Int16 AaProjectileExploded     = 47;

        public const Int16 ConsumableActivatedEvent = 48;

        public const Int16 UpdateDailyGoalEvent     = 51;

        public const Int16 StartFireEvent           = 76;
        public const Int16 StopFireEvent            = 77;

        /// <summary>
        /// 78, which falls between these, is SendStat in MsProgressOperationSubCode.
        /// </summary>
        public const Int16 PlaneDirectionEvent      = 79;
        public const Int16 GetPlayerPlaneRequest    = 80;

        public const Int16 StallingActivated        = 81;

        public const Int16 StartAbilityEvent        = 105;
        public const Int16 StopAbilityEvent         = 106;
        public const Int16 UseAbilityEvent          = 110;

        /// <summary>
        /// StallingDeactivated, 107, is declared after UseAbilityEvent, 110, so declaration order
        /// is not numeric order; check values, not position, before picking a new number.
        /// </summary>
        public const Int16 StallingDeactivated     = 107;
    }
}
