/*
 * Byte-backed chat message kinds numbered 1 to 5; the default value 0 names no member.
 */
using System;

namespace MS.Data.DTO.Request.Events
{
    public enum ChatMessageType : Byte
    {
        Like        = 1, 
        Dislike     = 2,
        ProtectMe   = 3,
        ProtectBase = 4,
        Taunt       = 5
    }
}
