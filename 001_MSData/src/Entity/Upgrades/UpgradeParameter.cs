/*
 * Byte-coded stats an upgrade can change, numbered 1 to 16 with None as 0. The explicit numbers
 * fix each member's stored value regardless of order.
 */
namespace MS.Data.Entity.Upgrades
{
    using System;

    [Serializable]
    public enum UpgradeParameter : byte
    {
        None = 0,
        Speed = 1,
        CriticalChance = 2,
        ClipSize = 3,
        FireRate = 4,
        ReloadTime = 5,
        ProjectileCone = 6,
        StallingHeight = 7,
        AbilityReload = 8,
        AbilityEffectValue = 9,
        AbilityNumberOfUses = 10,
        Health = 11,
        Damage = 12,
        GunArmor = 13,
        CannonArmor = 14,
        RocketArmor = 15,
        CloudArmor = 16,
    }
}
