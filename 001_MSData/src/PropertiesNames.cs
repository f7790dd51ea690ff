/*
 * Short string keys for properties: game-wide ones at the top level and per-player ones in the
 * nested Player struct. No short string appears in both groups. Readers and writers must use the
 * same constant, since a key that differs by one letter is simply another key.
 */
namespace MS.Data
{
    public struct PropertiesNames
    {
        public const string MapName             = "mn";
        public const string ContdownTimerValue  = "cd";
        public const string MaxPlayers          = "mxp";
        public const string MinPlayersToStart   = "mnp";
        public const string GameStatus          = "gs";
        public const string GameTimer           = "gt";
        public const string GameMode            = "gm";
        public const string FireteamCapacity    = "fc";

        public struct Player
        {
            public const string Id              = "id";
            public const string Level           = "lvl";
            public const string NickName        = "nn";
            public const string IsReady         = "ir";
            public const string TeamId          = "ti";
            public const string CurrentRoboitId = "ro";
            public const string Plane1          = "p1";
            public const string Plane2          = "p2";
            public const string Plane3          = "p3";
            public const string LeaderId        = "le";
            public const string BackendAddress  = "be";
        }
    }
}
