/*
 * Fills the end-of-match panel with two team lists. After the base panel update it sets the result
 * text from matchInfo.MatchResult and the reason text from matchInfo.EndReason, then clears both
 * lists. It splits the statistics by whether each entry's team is an enemy of the local player.
 * Each entry gets a ResultsLineScript row built with the nickname and level found in the match
 * parameters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MS.Data.Entity;
using UnityEngine;
using WarWings.Context;
using WarWings.Mediators;

namespace WarWings.Controls
{
    public class ResultsScript : ResultsPanelBase
    {
        public GameObject MyTeamResults;
        public GameObject EnemyTeamResults;

        public override void PanelUpdate(MediatorBase mediator, LastMatchInfo matchInfo, List<GameStatistics> stats, MatchEndReason endReason, Team winnerTeam)
        {
            base.PanelUpdate(mediator, matchInfo, stats, endReason, winnerTeam);

            // Null inputs stop the method right after the base update.
            if (matchInfo == null || stats == null || mediator == null)
                return;

            // Here the result comes from MatchResult, not from the local player's IsWinner flag as
            // in the single-list panel.
            switch (matchInfo.MatchResult)
            {
                case MatchResult.Win:
                    ResultText.text = mediator.Localize("win");
                    break;
                case MatchResult.Lose:
                    ResultText.text = mediator.Localize("lose");
                    break;
                case MatchResult.Tie:
                    ResultText.text = mediator.Localize("tie");
                    break;
                case MatchResult.Unknown:
                    ResultText.text = mediator.Localize("unknown");
                    break;
                default:
                    // An unknown result or end reason throws before any row is touched.
                    throw new ArgumentOutOfRangeException("match result");
            }

            switch (matchInfo.EndReason)
            {
                case MatchEndReason.PlanesDestroyed:
                    EndReasonText.text = mediator.Localize("planes_destroyed");
                    break;
                case MatchEndReason.BuildingsDestroyed:
                    EndReasonText.text = mediator.Localize("builds_destroyed");
                    break;
                case MatchEndReason.TimeUp:
                    EndReasonText.text = mediator.Localize("time_is_up");
                    break;
                case MatchEndReason.PlayerHanged:
                    EndReasonText.text = "";
                    break;
                default:
                    throw new ArgumentOutOfRangeException("end reason");
            }

            // Destroy takes effect at the end of the frame, so the old rows disappear in the same
            // frame the new ones appear.
            foreach (Transform child in MyTeamResults.transform)
            {
                Destroy(child.gameObject);
            }

            foreach (Transform child in EnemyTeamResults.transform)
            {
                Destroy(child.gameObject);
            }

            // Both queries are deferred and run inside their foreach. Rows keep the order of
            // stats, and the local player's entry lands under MyTeamResults.
            var myTeam = stats.Where(s => !GameContext.Instance.MatchContext.IsEnemy(s.Team));
            var enemies = stats.Where(s => GameContext.Instance.MatchContext.IsEnemy(s.Team));

            foreach (var player in myTeam)
            {
                var resultBoxItem = Instantiate(LineObject, MyTeamResults.transform);
                var entity = GameContext.Instance.MatchContext.GameParameters.Players.FirstOrDefault(p => p.PlayerUniqueIndex == player.PlayerUniqueIndex);
                if (entity == null)
                    throw new Exception($"Player with id = {player.PlayerUniqueIndex} was not found");
                resultBoxItem.GetComponent<ResultsLineScript>().PanelUpdate(entity.NickName, entity.Level, player);
            }

            foreach (var player in enemies)
            {
                var resultBoxItem = Instantiate(LineObject, EnemyTeamResults.transform);
                var entity = GameContext.Instance.MatchContext.GameParameters.Players.FirstOrDefault(p => p.PlayerUniqueIndex == player.PlayerUniqueIndex);
                // A statistics entry with no matching player throws, and the rows already created
                // stay.
                if (entity == null)
                    throw new Exception($"Player with id = {player.PlayerUniqueIndex} was not found");
                resultBoxItem.GetComponent<ResultsLineScript>().PanelUpdate(entity.NickName, entity.Level, player);
            }
        }
    }
}
