/*
 * Byte-backed spawn points whose values equal their suffix numbers, 1 to 6.
 */
using System;

namespace MS.Data.Entity
{
    public enum SpawnPoint : Byte
    {
        SpawnPoint1 = 1,
        SpawnPoint2 = 2,
        SpawnPoint3 = 3,
        SpawnPoint4 = 4,
        SpawnPoint5 = 5,
        SpawnPoint6 = 6
    }
}
