/*
 * Byte-backed box kinds numbered 1 to 5; zero matches no member.
 */
using System;

namespace MS.Data.Entity.Boxes
{
    [Serializable]
    public enum BoxType : Byte
    {
        Small = 1,
        Large = 2,
        Elite = 3,
        FirstTutorialBox = 4,
        SmallUncommon = 5
    }
}
