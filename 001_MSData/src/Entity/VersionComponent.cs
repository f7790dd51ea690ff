/*
 * Byte-backed parts of a version number: Major 1, Minor 2, Build 3.
 */
using System;

namespace MS.Data.Entity
{
    [Serializable]
    public enum VersionComponent : Byte
    {
        Major   = 1,
        Minor   = 2,
        Build   = 3
    }
}
