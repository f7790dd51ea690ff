/*
 * Collects settings key names as string constants for sound, effects, locale, game mode and map
 * name.
 */
namespace WarWings.Context
{
    public struct SettingsNames
    {
        public const string Sound = "sound";
        public const string FX = "fx";
        public const string Locale = "locale";
        public const string GameMode = "gameMode";
        public const string MapName = "mapName";
    }
}
