/*
 * Fills the end-of-match panel with a single list of all players. After the base panel update it
 * sets the end-reason and result texts from matchInfo.EndReason and clears the previous rows. It
 * then creates a ResultsLineScript row for each statistics entry in order of Place, looking up
 * each player's nickname and level in the match parameters.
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
    public class ResultsDmScript : ResultsPanelBase
    {
        public GameObject AllResults;

        public override void PanelUpdate(MediatorBase mediator, LastMatchInfo matchInfo, List<GameStatistics> stats, MatchEndReason endReason, Team winnerTeam)
        {
            base.PanelUpdate(mediator, matchInfo, stats, endReason, winnerTeam);
            // Null inputs stop the method right after the base update.
            if (matchInfo == null || stats == null || mediator == null)
                return;

            // The local player's row, or null when the stats hold none.
            var me = stats.FirstOrDefault(s => s.PlayerUniqueIndex == GameContext.Instance.MatchContext.MyUniqueIndex);

            switch (matchInfo.EndReason)
            {
                case MatchEndReason.PlanesDestroyed:
                    EndReasonText.text = mediator.Localize("planes_destroyed");

                    // Only PlanesDestroyed looks at IsWinner; with no local row it is a loss.
                    if (me != null && me.IsWinner)
                        ResultText.text = mediator.Localize("win");
                    else
                        ResultText.text = mediator.Localize("lose");
                    break;

                // ResultText is not set here, so it keeps the text it already had.
                case MatchEndReason.BuildingsDestroyed:
                    EndReasonText.text = mediator.Localize("builds_destroyed");
                    break;
                
                // TimeUp and PlayerHanged always show a loss; PlayerHanged also shows no reason
                // text.
                case MatchEndReason.TimeUp:
                    EndReasonText.text = mediator.Localize("time_is_up");
                    ResultText.text = mediator.Localize("lose");
                    break;

                case MatchEndReason.PlayerHanged:
                    EndReasonText.text = "";
                    ResultText.text = mediator.Localize("lose");
                    break;

                default:
                    // Any other end reason throws before the rows are rebuilt.
                    throw new ArgumentOutOfRangeException("end reason");
            }

            // Destroy removes the children only at the end of the frame, so the loop can walk the
            // transform while destroying them.
            foreach (Transform child in AllResults.transform)
            {
                Destroy(child.gameObject);
            }
            
            // Place ascending, so place 1 comes first.
            foreach (var player in stats.OrderBy(s=>s.Place))
            {
                var resultBoxItem = Instantiate(LineObject, AllResults.transform);
                var entity = GameContext.Instance.MatchContext.GameParameters.Players.FirstOrDefault(p => p.PlayerUniqueIndex == player.PlayerUniqueIndex);
                // A statistics row with no matching player throws, and the rows already built
                // stay.
                if (entity == null)
                    throw new Exception($"Player with id = {player.PlayerUniqueIndex} was not found");
                resultBoxItem.GetComponent<ResultsLineScript>().PanelUpdate(entity.NickName, entity.Level, player);
            }
        }


    }
}
