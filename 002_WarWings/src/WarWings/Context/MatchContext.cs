/*
 * Per-match state: the local player's index, spawn point and team, the planes chosen for battle,
 * the active plane, and the match's GameParameters. It also holds the ally/enemy rule derived from
 * mode and team.
 */
using System.Collections.Generic;
using MS.Data.Entity;

namespace WarWings.Context
{
    public class MatchContext
    {
        #region Battle
        public byte MyUniqueIndex { get; set; }
        public SpawnPoint MySpawnPoint { get; set; }
        public Team MyTeam { get; set; }

        public List<PlayerPlane> PlanesSelectedForFight { get; set; }
        #endregion

        #region Active plane
        public PlayerPlane ActivePlane { get; set; }
        #endregion

        #region Game options
        public GameParameters GameParameters { get; set; }

        /// <summary>
        /// In TeamPlay, Assault and TdmBr a same-team player is an ally; in all other modes everyone
        /// counts as an enemy. GameParameters must be set first.
        /// </summary>
        public bool IsEnemy(Team otherTeam)
        {
            if ((GameParameters.Mode == GameMode.TeamPlay ||
                 GameParameters.Mode == GameMode.Assault ||
                 GameParameters.Mode == GameMode.TdmBr) &&
                MyTeam == otherTeam)
            { return false;}
            
            return true;
        }

        /// <summary>
        /// Applies the same rule as the one-argument form but compares the given myTeam instead of
        /// MyTeam. For example, two equal teams in Assault give false, while equal teams in any
        /// other mode give true.
        /// </summary>
        public bool IsEnemy(Team myTeam, Team otherTeam)
        {
            if ((GameParameters.Mode == GameMode.TeamPlay || 
                GameParameters.Mode == GameMode.Assault ||
                GameParameters.Mode == GameMode.TdmBr) &&
                myTeam == otherTeam)
                return false;

            return true;
        }
        #endregion

    }
}
