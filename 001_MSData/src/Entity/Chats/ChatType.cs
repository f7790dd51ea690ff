/*
 * Byte-backed chat kinds numbered 1 to 3; zero matches no member.
 */
using System;

namespace MS.Data.Entity.Chats
{
    public enum ChatType : Byte
    {
        FireteamChat    = 1,
        ClanChat        = 2,
        GlobalChat      = 3
    }
}
