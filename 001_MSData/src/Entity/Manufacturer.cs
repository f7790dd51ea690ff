/*
 * Byte-backed manufacturers; Unknown is 0, so an unset value reads as Unknown.
 */
using System;

namespace MS.Data.Entity
{
    [Serializable]
    public enum Manufacturer : Byte
    {
        Unknown = 0,
        USSR = 1,
        USA = 2,
        Europe = 3,
        Asia = 4
    }
}
