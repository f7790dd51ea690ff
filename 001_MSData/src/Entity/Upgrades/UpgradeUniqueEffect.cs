/*
 * Byte code for an upgrade's special effect, where None is 0.
 */
namespace MS.Data.Entity.Upgrades
{
    using System;

    [Serializable]
    public enum UpgradeUniqueEffect : byte
    {
        None = 0,
        FlamingBullets = 1
    }
}
