/*
 * Byte-backed client states from 0 to 3; WaitingInLobby, at 0, is the default.
 */
using System;

namespace MS.Data.Entity
{
    [Serializable]
    public enum ClientStatus : Byte
    {
        WaitingInLobby  = 0,
        ReadyToStart    = 1,
        Playing         = 2,
        Dead            = 3
    }
}
