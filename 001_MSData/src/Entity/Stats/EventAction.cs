/*
 * Byte-backed event actions, with None as 0, the default, and the rest numbered 1 to 36 with no
 * gaps. Watch-count members are not ordered by count: Watched1Times is 36, after Watched30Times at
 * 34. So sorting by value does not sort them by count.
 */
using System;

namespace MS.Data.Entity.Stats
{
    [Serializable]
    public enum EventAction : Byte
    {
        None = 0,
        Lost = 1,
        Device = 2,
        Country = 3,
        Gained = 4,
        Spent = 5,
        Lack = 6,
        Watched = 7,
        Received = 8,
        Evolved = 9,
        Upgrade = 10,
        Rerolled = 11,
        Opened = 12,
        Attempted = 13,
        Completed = 14,
        Cancelled = 15,
        Failed = 16,
        Changed = 17,
        Added = 18,
        Invited = 19,
        Accepted = 20,
        Started = 21,
        Plane1 = 22,
        Plane2 = 23,
        Plane3 = 24,
        Downed = 25,
        Left = 26,
        Shown = 27,
        First = 28,
        NotAvailable = 29,
        Skipped = 30,
        Watched5Times = 31,
        Watched10Times = 32,
        Watched15Times = 33,
        Watched30Times = 34,
        Unlock = 35,
        Watched1Times = 36
    }
}
