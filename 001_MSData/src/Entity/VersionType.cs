/*
 * Byte-backed version kinds numbered 1 to 3; zero is unnamed.
 */
using System;

namespace MS.Data.Entity
{
    [Serializable]
    public enum VersionType : byte
    {
        DataBase    = 1,
        Client      = 2,
        Server      = 3
    }
}
