/*
 * Int-backed availability classes numbered 1 to 4; zero matches no member.
 */
namespace MS.Data.Entity
{
    public enum FireteamAvailabilityClass
    {
        Everyone = 1,
        EveryoneLessOrEqualTwo = 2,
        One = 3,
        None = 4
    }
}
