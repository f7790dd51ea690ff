/*
 * Byte-backed trace shapes, Sphere 1 and Ray 2; zero is unnamed.
 */
namespace MS.Data.Entity
{
    [System.Serializable]
    public enum ProjectileTraceType : byte
    {
        Sphere = 1,
        Ray = 2
    }
}
