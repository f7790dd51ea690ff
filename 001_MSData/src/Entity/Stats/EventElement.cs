/*
 * Byte-backed event elements, with None at 0 and the rest numbered 1 to 26 with no gaps. Some
 * names repeat other enums' names, such as Social in EventClass, but the numbers are unrelated.
 */
using System;

namespace MS.Data.Entity.Stats
{
    [Serializable]
    public enum EventElement : Byte
    {
        None = 0,
        Connection = 1,
        User = 2,
        SC = 3,
        HC = 4,
        XP = 5,
        AD = 6,
        LevelUp = 7,
        Plane = 8,
        Screen = 9,
        Purchase = 10,
        Conversion = 11,
        HcBox = 12,
        Nickname = 13,
        Goals = 14,
        Social = 15,
        Box = 16,
        Friend = 17,
        FireTeam = 18,
        Match = 19,
        Hangar = 20,
        Spectator = 21,
        Step = 22,
        Context = 23,
        Cheater = 24,
        Status = 25,
        Card = 26
    }
}
