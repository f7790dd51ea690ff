using System;

namespace MS.Data.Entity
{
    /// <summary>
    /// None is 4, not 0, so an unset value is not None.
    /// </summary>
    [Serializable]
    public enum MatchEndReason : Byte
    {
        PlanesDestroyed     = 1,
        BuildingsDestroyed  = 2,
        TimeUp              = 3,
        None                = 4,
        AllPlanesDestroyed = PlanesDestroyed,
        AllPlanesDie = PlanesDestroyed,
        AllBuildingsDestroyed = BuildingsDestroyed,
        AllBuildingsDie = BuildingsDestroyed,
        TimeOut = TimeUp,
        PlayerHanged = 5,
        Surrender = 6
    }
}
