// Part of the start: the battle screens' results and rewards panels, in place of their saved objects.
using UnityEngine;
using UnityEngine.UI;
using WarWings.Controls;
using WarWings.Mediators;

namespace WarWings.Host.Scenes
{
    /// <summary>
    /// The hidden results panel of the mode (team tables or one table) with its shares of the
    /// damage, accuracy, rank, result and end reason and the template of a player's row; the
    /// hidden rewards panel with the place of its cards, the x2 button, the no-rewards text and
    /// the claim button's text.
    /// </summary>
    public static class BattleResults
    {
        public static void Build<TResults>(GamePlayScreenMediator mediator, Transform canvas, Transform templates) where TResults : ResultsPanelBase
        {
            var results = SceneParts.Make<TResults>("ResultsPanel", canvas);
            var panel = results.transform;
            results.ResultText = SceneParts.Text("Result", panel);
            results.EndReasonText = SceneParts.Text("EndReason", panel);
            results.TeamPlanesDamageText = SceneParts.Text("TeamPlanesDamage", panel);
            results.TeamBaseDamageText = SceneParts.Text("TeamBaseDamage", panel);
            results.MyPlanesDamageText = SceneParts.Text("MyPlanesDamage", panel);
            results.MyBaseDamageText = SceneParts.Text("MyBaseDamage", panel);
            results.MyAccuracyText = SceneParts.Text("Accuracy", panel);
            results.RankText = SceneParts.Text("Rank", panel);
            if (results is ResultsScript teams)
            {
                teams.MyTeamResults = SceneParts.Make("MyTeamResults", panel);
                teams.EnemyTeamResults = SceneParts.Make("EnemyTeamResults", panel);
            }
            else
                ((ResultsDmScript)(object)results).AllResults = SceneParts.Make("AllResults", panel);
            var line = SceneParts.Make<ResultsLineScript>("ResultsLine", templates);
            line.NickNameText = SceneParts.Text("NickName", line.transform);
            line.Level = SceneParts.Text("Level", line.transform);
            line.Kills = SceneParts.Text("Kills", line.transform);
            line.Deaths = SceneParts.Text("Deaths", line.transform);
            line.Buildings = SceneParts.Text("Buildings", line.transform);
            results.LineObject = line.gameObject;
            SceneParts.Text("Text", SceneParts.Make<Button>("ContinueButton", panel).transform, "CONTINUE");
            results.gameObject.SetActive(false);
            mediator.ResultsPanel = results;

            var rewards = SceneParts.Make<RewardsScript>("RewardsPanel", canvas);
            rewards.CardsScale = 1;
            rewards.RewardsContent = SceneParts.Make("RewardsContent", rewards.transform);
            rewards.Getx2Button = SceneParts.Make("Getx2Button", rewards.transform, typeof(Button));
            SceneParts.Text("Text", rewards.Getx2Button.transform, "x2");
            rewards.NoRewardsText = SceneParts.Text("NoRewardsText", rewards.transform, "NO REWARDS");
            rewards.ButtonTakeText = SceneParts.Text("Text", SceneParts.Make<Button>("ClaimButton", rewards.transform).transform);
            rewards.gameObject.SetActive(false);
            mediator.RewardsPanel = rewards;
        }
    }
}
