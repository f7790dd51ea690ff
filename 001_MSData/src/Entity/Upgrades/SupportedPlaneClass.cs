/*
 * Byte flags of plane classes; Fighter is 0, meaning no class bit is set.
 */
namespace MS.Data.Entity.Upgrades
{
    using System;

    [Serializable]
    [Flags]
    public enum SupportedPlaneClass : byte
    {
        Fighter = 0,
        Attacker = 1,
        Bomber = 2,
        Special = 4,
        Striker = 8,
        Ordnance = 16,
        Armor = 32
    }
}
