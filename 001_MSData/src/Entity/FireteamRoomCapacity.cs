/*
 * Each member's value matches the count in its name, and the members are listed from 3 down to 1.
 */
using System;

namespace MS.Data.Entity
{
    [Serializable]
    public enum FireteamRoomCapacity : Byte
    {
        ThreePlayersFireteam = 3,
        TwoPlayersFireteam   = 2,
        NoFireTeamsAllowed   = 1
    }
}
