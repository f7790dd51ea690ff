/*
 * Byte-backed reward kinds numbered 1 to 5; zero matches no reward.
 */
using System;

namespace MS.Data.Entity
{
    [Serializable]
    public enum RewardType : Byte
    {
        SC          = 1,
        Experience  = 2,
        HC          = 3,
        Chest       = 4,
        Rating      = 5
    }
}
