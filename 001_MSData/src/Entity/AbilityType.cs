/*
 * Byte-backed ability kinds numbered 1 to 31 with no gaps and no zero member, so a
 * zero-initialized field matches no ability. Values are explicit, so a new ability should take 32
 * and existing numbers should stay fixed.
 */
using System;

namespace MS.Data.Entity
{
    [Serializable]
    public enum AbilityType: byte
    {
        Ram         = 1,
        Shield      = 2,
        Clone       = 3,
        Rocket      = 4,
        MegaBomb    = 5,
        Cloud       = 6,
        Bombs       = 7,
        Hover       = 8,
        BarrelRoll  = 9,
        Laser = 10,
        KeroseneBlow = 11,
        AeroGrenades = 12,
        FireBuff = 13,
        GuidedMissiles = 14,
        StunCloud = 15,
        AeroMines = 16,
        Flamethrower = 17,
        Boost = 18,
        Mine = 19,
        PHANTOM = 20,
        AirStrike = 21,
        GroundStrike = 22,
        FireRocket = 23,
        BigBoost = 24,
        TornadoBoost = 25,
        WindMillBoost = 26,
        Cover = 27,
        StopBoost = 28,
        SpeedBoost = 29,
        Fog = 30,
        Samurai = 31
    }
}
