/*
 * Currency kinds numbered from 1, so the default value 0 names none.
 */
namespace MS.Data.Entity.Wallet
{
    using System;

    [Serializable]
    public enum CurrencyType
    {
        HC = 1,
        SC = 2,
        SmallBoxTokens = 3,
        LargeBoxTokens = 4,
        Real = 5,
    }
}
