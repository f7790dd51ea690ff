/*
 * Byte-backed friendship states, RequestSended 1 and Confirmed 2; zero is unnamed.
 */
using System;

namespace MS.Data.Entity
{
    public enum FriendshipStatus : Byte
    {
        RequestSended = 1,
        Confirmed = 2
    }
}
