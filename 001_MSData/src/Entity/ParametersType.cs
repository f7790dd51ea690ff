/*
 * Byte-backed parameter groups numbered 1 to 4; zero is unnamed.
 */
using System;

namespace MS.Data.Entity
{
    public enum ParametersType :Byte
    {
        BodyParameters      = 1,
        FlightParameters    = 2,
        WeaponParameters    = 3,
        AbilityParameters   = 4
    }
}
