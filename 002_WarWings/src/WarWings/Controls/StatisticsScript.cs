/*
 * Rebuilds the match statistics panel from a list of per-player stats. It destroys the existing
 * lines under both team containers, then splits the stats into own team and enemy team through the
 * match context. It instantiates one LineObject per player and passes that player's nickname,
 * looked up by unique index in the game parameters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MS.Data.Entity;
using WarWings.Context;
using UnityEngine;

namespace WarWings.Controls
{
    public class StatisticsScript: MonoBehaviour
    {
        public GameObject MyTeamStatistics;
        public GameObject EnemyTeamStatistics;
        public GameObject LineObject;

        public void PanelUpdate(List<GameStatistics> stats)
        {
            // Destroy is deferred to the end of the frame, so the old lines remain children
            // alongside the new ones until then.
            foreach (Transform child in MyTeamStatistics.transform)
            {
                Destroy(child.gameObject);
            }
            foreach (Transform child in EnemyTeamStatistics.transform)
            {
                Destroy(child.gameObject);
            }

            var myTeamStats = stats.Where(s => !GameContext.Instance.MatchContext.IsEnemy(s.Team));
            var enemyTeamStats = stats.Where(s => GameContext.Instance.MatchContext.IsEnemy(s.Team));

            foreach (var player in myTeamStats)
            {
                var line = Instantiate(LineObject, MyTeamStatistics.transform);
                // A stats entry whose index matches no player throws. This stops the rebuild
                // partway and leaves only the lines created so far.
                var gamePlayer = GameContext.Instance.MatchContext.GameParameters.Players.FirstOrDefault(p => p.PlayerUniqueIndex == player.PlayerUniqueIndex);
                if (gamePlayer == null)
                {
                    throw new Exception($"Player with id = {player.PlayerUniqueIndex} was not found");
                }
                // LineObject must carry a StatisticsLineScript, or GetComponent returns null and
                // this call throws.
                line.GetComponent<StatisticsLineScript>().PanelUpdate(gamePlayer.NickName, player);
            }
            foreach (var player in enemyTeamStats)
            {
                var line = Instantiate(LineObject, EnemyTeamStatistics.transform);
                var gamePlayer = GameContext.Instance.MatchContext.GameParameters.Players.FirstOrDefault(p => p.PlayerUniqueIndex == player.PlayerUniqueIndex);
                if (gamePlayer == null)
                {
                    throw new Exception($"Player with id = {player.PlayerUniqueIndex} was not found");
                }
                line.GetComponent<StatisticsLineScript>().PanelUpdate(gamePlayer.NickName, player);
            }
        }

    }
}
