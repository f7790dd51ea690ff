/*
 * Byte-backed weapon classes numbered 1 to 18 with no gaps; zero is unnamed. Some names also
 * appear in AbilityType, but the two enums number them differently.
 */
using System;

namespace MS.Data.Entity
{
    [Serializable]
    public enum WeaponClass : Byte
    {
        MachineGun  = 1,
        Bomb = 2,
        Rocket = 3,
        Cloud = 4,
        Ram = 5,
        RamSelfFoe = 6,
        Terminator = 7,
        RamSelfBuilding = 8,
        Flame = 9,
        Cannon = 10,
        Laser = 11,
        KeroseneBlow = 12,
        AeroGrenades = 13,
        GuidedRocket = 14,
        AeroMine = 15,
        FlameThrower = 16,
        ContactMissile = 17,
        StarMine = 18
    }
}
