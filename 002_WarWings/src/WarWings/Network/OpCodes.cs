using MS.Data;

namespace WarWings.Network
{
    /// <summary>
    /// Match event codes under the names the battle screen uses. Each is its WwGameOperationSubCode
    /// value, so one event keeps one number.
    /// </summary>
    public static class OpCodes
    {
        public const short RoomData = WwGameOperationSubCode.GetGameDataEvent;
        public const short PlayerSpawnedEvent = WwGameOperationSubCode.SpawnedEvent;
        public const short PlaneDamageEvent = WwGameOperationSubCode.DamageEvent;
        public const short BuildingDamagedEvent = WwGameOperationSubCode.DestructibleObjectDamageEvent;
        public const short PlaneDestroyEvent = WwGameOperationSubCode.DestroyEvent;
        public const short BuildingDestroyedEvent = WwGameOperationSubCode.DestructibleObjectDestroyedEvent;
        public const short RoundTimer = WwGameOperationSubCode.RoundTimerEvent;
        public const short SpawnBotEvent = WwGameOperationSubCode.SpawnBotEvent;
        public const short LinkBotEvent = WwGameOperationSubCode.LinkBotEvent;
        public const short PlayerLeftEvent = WwGameOperationSubCode.PlayerLeftEvent;
        public const short FightRewardsEvent = WwGameOperationSubCode.FightRewardsEvent;
        public const short PlaneDataEvent = WwGameOperationSubCode.PlaneDataEvent;
    }
}
