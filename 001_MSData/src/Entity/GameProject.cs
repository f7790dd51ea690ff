/*
 * Byte-backed project values 1 and 2; zero matches no member.
 */
using System;

namespace MS.Data.Entity
{
    [Serializable]
    public enum GameProject : Byte
    {
        MineBombers = 1,
        MetalSky = 2
    }
}
