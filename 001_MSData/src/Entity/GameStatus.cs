/*
 * Byte-backed game states ordered 0 to 4; InLobby, at 0, is the default value.
 */
using System;

namespace MS.Data.Entity
{
    [Serializable]
    public enum GameStatus : Byte
    {
        InLobby             = 0,
        Countdown           = 1,
        WaitingForFirstPlayerLoaded = 2,
        Started             = 3,
        Finished            = 4,
    }
}
