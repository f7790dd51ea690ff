using System;

namespace MS.Data.Entity
{
    /// <summary>
    /// Byte-backed and starting at 1, with no None member; a default of 0 is not a valid ability.
    /// </summary>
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
        Flamethrower = 17
    }
}
