/*
 * Shows the player's daily goals and lets the player replace them by watching a rewarded ad. When
 * the cached goal list is missing or empty, OpenPanel only activates the panel. Otherwise it
 * builds one GoalsItemScript row per goal, clears the "DailyChanges" preference and the goals
 * alert, sends analytics and hides the tutorial panel. The refresh button appears only when every
 * cached goal is completed and a refresh ad is available. A successful ad leads to a
 * WatchAdForDailyGoalsRequest, whose goals replace the cache and rebuild the rows.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using WarWings.Context;
using MS.Data.DTO.Request;
using MS.Data.DTO.Request.Ad;
using MS.Data.DTO.Response;
using MS.Data.DTO.Response.Ad;
using MS.Data.Entity;
using MS.Data.Entity.DailyGoals;
using MS.Data.Entity.Stats;

namespace WarWings.Controls
{
    public class GoalsPanelScript : MyPanel
    {
        public GameObject GoalItemPrefab;
        public Transform GoalsListTransform;
        public Button GetNewGoals;

        public override void OpenPanel(List<object> parameters = null)
        {
            gameObject.SetActive(true);

            // This early return also skips clearing the alert and the analytics event.
            if (GameContext.Instance.DailyGoals == null || GameContext.Instance.DailyGoals.Count == 0) {
                return;
            }

            UpdatePanel(GameContext.Instance.DailyGoals);

            // The DailyChanges key is removed once the goals have been shown. The alert below is
            // hidden at the same time.
            if (PlayerPrefs.HasKey("DailyChanges")) { 
                PlayerPrefs.DeleteKey("DailyChanges");
            }
            Mediator.DailyGoalsAlert.SetActive(false);
            GameContext.Instance.SendAnalyticsEvent(Stat.GetMainScreenGoalsOpenedEvent(GameContext.Instance.Player));
            Mediator.Controller.HideTutorialPanel();
        }

        public void UpdatePanel(List<GoalForPlayer> goals)
        {
            foreach (Transform child in GoalsListTransform)
            {
                Destroy(child.gameObject);
            }

            foreach (var goal in goals)
            {
                var goalInst = Instantiate(GoalItemPrefab, GoalsListTransform);
                goalInst.GetComponent<GoalsItemScript>().UpdatePanel(Mediator, goal);
            }

            // The check reads GameContext.DailyGoals, not the goals argument. Every call in this
            // class passes that same list. A list with no uncompleted goal and an available ad
            // shows the button.
            if (!GameContext.Instance.DailyGoals.Any(g => !g.Completed) &&
                GameContext.Instance.IsAdAvailable(AdWatchType.RefreshDailyGoalWatch, Mediator))
            {
                GetNewGoals.gameObject.SetActive(true);
            }
        }

        private void WatchAdResponse(MsOperationResponse response)
        {
            // A failed response changes nothing, and the refresh button stays hidden after the
            // click.
            if (response.Success)
            {
                var resp = response as WatchAdForDailyGoalsResponse;
                GameContext.Instance.DailyGoals = resp.DailyGoals;
                UpdatePanel(GameContext.Instance.DailyGoals);
            }
        }

        public void GetNewGoalsClick()
        {
            // The button is hidden before the ad starts so that it cannot start a second ad or
            // request. It stays hidden even if the ad is not watched through.
            GetNewGoals.gameObject.SetActive(false);
            GameContext.Instance.ShowRewardedVideo((result) =>
            {
                if (result)
                {
                    Mediator.NetworkManager.SendToServer(new WatchAdForDailyGoalsRequest(), true, WatchAdResponse, WatchAdResponse);
                } 
            }, "daily_goal");
        }
    }
}
