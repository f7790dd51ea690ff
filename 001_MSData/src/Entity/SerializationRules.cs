/*
 * Flags over short in which every member except GeneralInfo is a single bit from 1 to 256.
 * GeneralInfo is 0, so HasFlag(GeneralInfo) is true for any value.
 */
using System;

namespace MS.Data.Entity
{
    [Serializable, Flags]
    public enum SerializationRules : short
    {
        GeneralInfo     = 0,
        BalanceInfo     = 1,
        BoxInfo         = 2,
        ConsumablesInfo = 4,
        PlanesInfo      = 8,
        AllInfo         = 0b0000_0000_0001_0000,
        NoneInfo        = 0b0000_0000_0010_0000,
        MessagesInfo    = 0b0000_0000_0100_0000,
        AdInfo          = 0b0000_0000_1000_0000,
        UpgradeCardInfo = 0b0000_0001_0000_0000
    }
}
