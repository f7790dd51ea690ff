/*
 * Lower-case string constants for stat type values. As const fields they are copied into callers
 * at compile time, so changing one means rebuilding those assemblies.
 */
namespace MS.Data.Entity.Stats
{
    using System;

    [Serializable]
    public struct Types
    {
        public const string Repair = "repair";
        public const string Upgrade = "upgrade";
        public const string Evolve = "evolve";
        public const string Reroll = "reroll";
        public const string Consumable = "consumable";
        public const string ScConversion = "sc_conversion";
        public const string HcBox = "hc_box";
        public const string PlaneCard = "plane_card";
        public const string UpgradeCard = "upgrade_card";
    }
}
