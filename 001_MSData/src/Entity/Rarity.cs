/*
 * Byte-backed rarities numbered 1 to 8; members 5 to 8 have Cyrillic identifiers, which are valid
 * in C#.
 */
namespace MS.Data.Entity
{
    public enum Rarity : byte
    {
        Common      = 1,
        Uncommon    = 2,
        Rare        = 3,
        Legendary   = 4,
        Звезда = 5,
        Пилот_Рая = 6,
        Ветеран = 7,
        Асс = 8
    }
}
