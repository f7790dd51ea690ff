/*
 * Byte-backed upgrade kinds numbered 1 to 21 with no gaps; zero is unnamed. Health, listed last,
 * is 21. Values are explicit, so a new kind should take 22 onward and existing numbers should stay
 * fixed.
 */
using System;

namespace MS.Data.Entity
{
    public enum UpgradeType : Byte
    {
        Speed               = 1,
        CriticalChance      = 2,
        ClipSize            = 3,
        FireRate            = 4,
        ReloadTime          = 5,
        ProjectileCone      = 6,
        StallingHeight      = 7,
        AbilityReload       = 8,
        AbilityEffectValue  = 9,
        AbilityNumberOfUses = 10,
        SpeedUpRotationDown = 11,
        CriticalChanceUpClipSizeDown = 12,
        ClipSizeUpDamageDown = 13,
        DamageUpFireRateDown = 14,
        FireRateUpProjectileConeUp = 15,
        RegressionBullets = 16,
        FlamingBullets = 17,
        Vampire = 18,
        StallingChanceBullets = 19,
        Phoenix = 20,
        Health              = 21
    }
}
