/*
 * Int-backed shop item kinds numbered 1 to 14 with no gaps, and zero is unnamed. The general items
 * run to 11; the token and random card kinds follow from 12.
 */
using System;

namespace MS.Data.Entity
{
    [Serializable]
    public enum ShopItemType
    {
        //General items
        HC          = 1,
        SC          = 2,
        Other       = 3,
        Consumable  = 4,
        PlaneCard   = 5,
        Box         = 6,
        UpgradeCard = 7,
        Rating      = 8,
        Xp          = 9,
        NewPlane    = 10,
        ExistingPlanePoints = 11,

        SmallBoxTokens = 12,
        LargeBoxTokens = 13,
        NewRandomUpgradeCard = 14
    }
}
