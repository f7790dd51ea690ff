/*
 * Fireteam and ready-state sub codes 36, 37, 40 and 43, numbers not used by the other sub code
 * structs.
 */
using System;

namespace MS.Data
{
    public struct WwRuntimeOperationSubCode
    {
        public const Int16 FireteamInviteRequest = 36;
        public const Int16 FireteamJoinRequest   = 37;

        public const Int16 FireteamLeaveRequest  = 40;

        public const Int16 PlayerIsReadyToStartMatch = 43;
    }
}
