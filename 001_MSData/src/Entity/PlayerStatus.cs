/*
 * Byte-backed player states 1 to 3, carried by UpdatePlayerStatusRequest; zero is unnamed.
 */
using System;

namespace MS.Data.Entity
{
    [Serializable]
    public enum PlayerStatus : Byte
    {
        InHangar    = 1,
        InFight     = 2,
        Offline     = 3
    }
}
