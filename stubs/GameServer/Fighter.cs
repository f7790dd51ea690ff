// Part of the stand-in for the game's server: one player or bot of a battle.
using MS.Data.Entity;

namespace GameServer
{
    /// <summary>
    /// A seat of the match with the plane it flies now (null between spawns) and its health, the
    /// planes it has lost of those it brought, and what it has done.
    /// </summary>
    public class Fighter
    {
        public PlayerGameData Seat { get; set; }

        /// <summary>
        /// Null for a bot.
        /// </summary>
        public PlayerRecord Record { get; set; }

        public PlayerPlane Plane { get; set; }
        public float Health { get; set; }
        public int PlanesLost { get; set; }
        public GameStatistics Statistics { get; set; }
        public int DamageToPlanes { get; set; }
        public int DamageToBuildings { get; set; }

        public int PlanesLeft => Seat.PlayerPlanesIds.Count - PlanesLost;
    }
}
