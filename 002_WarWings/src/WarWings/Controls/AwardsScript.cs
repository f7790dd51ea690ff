/*
 * Fills the end-of-match panel with a win, lose or tie headline chosen by game mode, a sentence
 * for why the match ended, and one prefab line for each non-zero reward. PanelUpdate and
 * UpdateLinesPanel are separate calls. The first sets the two texts from the outcome and the
 * statistics. The second rebuilds the reward list from MatchRewards, creating each AwardLineScript
 * line through InstantiateLine.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using MS.Data.Entity;

using WarWings.Context;

using UnityEngine;
using UnityEngine.UI;

namespace WarWings.Controls
{
    public class AwardsScript : MonoBehaviour
    {
        public Text ResultText;
        public Text EndReasonText;
        public GameObject RewardLinesPanel;
        public GameObject LineObject;

        public void PanelUpdate(GameMode mode, MatchEndReason endReason, Team winnerTeam, List<GameStatistics> stats)
        {
            //  Win Lose Text
            switch (mode)
            {
                // In team modes the headline depends only on whether the winning team is an enemy
                // of the local player.
                case GameMode.TeamPlay:
                case GameMode.OnlineDuel:
                case GameMode.SpaceTeam:
                    if (GameContext.Instance.MatchContext.IsEnemy(winnerTeam) != true)
                    {
                        ResultText.text = "Win!";
                    }
                    else
                    {
                        // Tie is reached only when IsEnemy does not rule Team.None out as an
                        // enemy; otherwise a winner of None takes the Win branch above.
                        if (winnerTeam == Team.None)
                        {
                            ResultText.text = "Tie";
                        }
                        else
                        {
                            ResultText.text = "Lose";
                        }
                    }
                    break;
                case GameMode.DeathMatch:
                case GameMode.SpaceDeath:
                case GameMode.SpaceLimitedRespawn:
                    // In free-for-all modes the local player's own row, matched by MyUniqueIndex,
                    // decides the result, so the statistics list needs a row for that index.
                    if (stats.FirstOrDefault(s => s.PlayerUniqueIndex == GameContext.Instance.MatchContext.MyUniqueIndex).IsWinner == true)
                    {
                        ResultText.text = "Win!";
                    }
                    else
                    {
                        ResultText.text = "Lose";
                    }                   
                    break;
                default:
                    // Any other mode throws, and the mode value is passed into the exception.
                    throw new ArgumentOutOfRangeException("mode", mode, null);
            }

            //  End Reason
            switch (endReason)
            {
                case MatchEndReason.PlanesDestroyed:
                    EndReasonText.text = "All planes were destroyed";
                    break;
                case MatchEndReason.BuildingsDestroyed:
                    EndReasonText.text = "All buildings were destroyed";
                    break;
                case MatchEndReason.TimeUp:
                    EndReasonText.text = "Time was up, wins the largest squadron";
                    break;
                case MatchEndReason.Surrender:
                    // A surrender shows no reason and clears any text left from an earlier match.
                    EndReasonText.text = "";
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Creates one line from the LineObject prefab under RewardLinesPanel and hands it the type
        /// and amount. The prefab must carry an AwardLineScript for GetComponent to find.
        /// </summary>
        private void InstantiateLine(RewardType type, int value)
        {
            var line = Instantiate(LineObject, RewardLinesPanel.transform);
            line.GetComponent<AwardLineScript>().PanelUpdate(type, value);

        }

        public void UpdateLinesPanel(MatchRewards rewards)
        {
            // Old lines are destroyed first so repeated calls do not stack. Unity removes
            // destroyed objects at the end of the frame, so they stay children until then.
            foreach (Transform line in RewardLinesPanel.transform)
            {
                Destroy(line.gameObject);
            }
            // Only non-zero amounts get a line, in the fixed order SC, HC, Experience, Rating; a
            // negative amount still gets a line.
            if (rewards.SC != 0)
            {
                InstantiateLine(RewardType.SC, rewards.SC);
            }
            if (rewards.HC != 0)
            {
                InstantiateLine(RewardType.HC, rewards.HC);
            }
            if (rewards.Experience != 0)
            {
                InstantiateLine(RewardType.Experience, rewards.Experience);
            }
            if (rewards.Rating != 0)
            {
                InstantiateLine(RewardType.Rating, rewards.Rating);
            }
        }
    }
}
