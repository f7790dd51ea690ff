/*
 * Byte-backed account providers numbered 1 to 5; zero is unnamed.
 */
using System;

namespace MS.Data.Entity.MasterBackEnd
{
    [Serializable]
    public enum AccountProvider : Byte
    {
        Google = 1,
        Facebook = 2,
        VK = 3,
        OK = 4,
        GameCenter = 5
    }
}
