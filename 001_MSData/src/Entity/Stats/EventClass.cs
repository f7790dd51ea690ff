/*
 * Byte-backed event classes numbered 1 to 11. Unlike EventAction and EventElement, this enum has
 * no None member at zero.
 */
using System;

namespace MS.Data.Entity.Stats
{
    [Serializable]
    public enum EventClass : Byte
    {
        Launch = 1,
        Economy = 2,
        Progression = 3,
        Bank = 4,
        MainScreen = 5,
        Social = 6,
        Lobby = 7,
        Gameplay = 8,
        Reward = 9,
        Tutorial = 10,
        Potential = 11
    }
}
