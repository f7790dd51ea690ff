// Part of the stand-in for the game's server: one player or bot of a battle.
using System;
using System.Collections.Generic;
using MS.Data.DTO.Request.Events;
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

        /// <summary>
        /// The class of each plane it shot down.
        /// </summary>
        public List<PlaneClass> Downed { get; } = new List<PlaneClass>();
        public int DamageToBuildings { get; set; }

        /// <summary>
        /// Where the plane was last said to be.
        /// </summary>
        public Position Position { get; set; }

        /// <summary>
        /// The gun's shots, from the time it fired at its fire rate, and its hits.
        /// </summary>
        public double Shots { get; set; }
        public int Hits { get; set; }
        public DateTime? FiringSince { get; set; }

        public int PlanesLeft => Seat.PlayerPlanesIds.Count - PlanesLost;
    }
}
