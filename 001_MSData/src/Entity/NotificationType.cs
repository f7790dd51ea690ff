/*
 * Byte-backed notification kinds numbered 1 to 9 with no gaps. Zero matches no member, so a
 * zero-initialized field reads as none of them.
 */
using System;

namespace MS.Data.Entity
{
    [Serializable]
    public enum NotificationType : Byte
    {
        FriendRequest           = 1,
        FireteamInvite          = 2,
        FriendIsOnline          = 3,
        PlayerJoinedFireteam    = 4,
        PlayerLeftFireteam      = 5,
        LeaderChanged           = 6,
        PlayerIsReady           = 7,
        FriendAdded             = 8,
        RatingUpdated           = 9
    }
}
