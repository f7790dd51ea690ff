/*
 * Shows one daily goal row and claims its reward. UpdatePanel must run first, because it stores
 * the mediator and the goal that the click handler and the response handler use later. The row
 * takes one of three states by progress: below the target, it shows a disabled "current / target"
 * counter; target reached but not completed, it shows an active "take" button; completed, it shows
 * the claimed panel and hides the button. The gift type then picks the icon and, for SC, the
 * scaled amount. A claim sends the goal's Id; the response replaces the player in GameContext,
 * marks the cached goal completed and may advance the tutorial.
 */
using System;
using System.Linq;
using MS.Data.DTO.Request;
using MS.Data.DTO.Response;
using MS.Data.DTO.Response.PlayerUpdate;
using MS.Data.Entity;
using MS.Data.Entity.Boxes;
using MS.Data.Entity.DailyGoals;
using UnityEngine;
using UnityEngine.UI;
using WarWings.Context;
using WarWings.Mediators;

namespace WarWings.Controls
{
    public class GoalsItemScript : MonoBehaviour
    {
        public GameObject Icon;
        public Text Name;
        public Button Btn;
        public Text ButtonText;
        public Image GiftImage;
        public Text GiftValue;
        public Text ExpValue;
        public GameObject ClaimedPanel;

        /// <summary>
        /// A failed response or an unexpected response type throws instead of updating any state.
        /// </summary>
        private void DailyGoalRes(MsOperationResponse response)
        {
            if (!response.Success)
            {
                throw new Exception("Claim daily goal gift response error: " + response.Message);
            }

            ClaimDailyGoalGiftResponse unpackResponse = response as ClaimDailyGoalGiftResponse;
            if (unpackResponse == null)
            {
                throw new Exception("Wrong response type, expected ClaimDailyGoalGiftResponse");
            }

            // The whole player object from the response replaces the one in GameContext, so
            // balances granted by the claim become visible.
            GameContext.Instance.Player = unpackResponse.Player;
            // The cached goal is looked up by Id in GameContext.DailyGoals rather than by taking
            // the stored goal field directly. Only the cached entry gets Completed set. If no
            // match exists, only the button is disabled.
            GoalForPlayer dailyGoal = GameContext.Instance.DailyGoals.FirstOrDefault(g => g.Id == goal.Id);

            if (dailyGoal != null)
            {
                dailyGoal.Completed = true;
            }
            Btn.interactable = false;

            // On the first claim made during the tutorial, the tutorial records the
            // TakeFirstDailyReward step and every panel is closed.
            if (!Mediator.TutorialManager.IsTutorialStepCompleted(TutorialStep.TakeFirstDailyReward))
            {
                Mediator.TutorialManager.SetTutorialStep(TutorialStep.TakeFirstDailyReward);
                Mediator.PanelController.CloseAllPanels();
            }
        }

        MainMenuMediator Mediator;
        GoalForPlayer goal;

        public void UpdatePanel(MainMenuMediator mediator, GoalForPlayer _goal)
        {
            Mediator = mediator;
            goal = _goal;

            // The %N% placeholder in the localized text takes the target value. For example, a
            // text "Win %N% battles" with GoalValue 5 becomes "Win 5 battles".
            Name.text = Mediator.Localize(goal.DailyGoal.TextKey)
                .Replace("%N%", goal.DailyGoal.GoalValue.ToString());

            // The displayed amount is the gift-for-goal quantity times the gift's own quantity,
            // for example 2 × 50 = 100. For SC gifts, the switch below overwrites this value.
            GiftValue.text = (goal.GiftForGoal.Quantity * goal.GiftForGoal.Gift.Quantity).ToString();
            ExpValue.text = goal.DailyGoal.Experience.ToString();

            // With 3 of 5 done, the button shows "3 / 5" and stays disabled. Once CurrentGoalValue
            // reaches or passes GoalValue, the goal becomes claimable.
            if (goal.CurrentGoalValue < goal.DailyGoal.GoalValue)
            {
                Btn.interactable = false;
                ButtonText.text = $"{goal.CurrentGoalValue} / {goal.DailyGoal.GoalValue}";
            }
            else if (!goal.Completed)
            {
                ClaimedPanel.SetActive(false);
                Btn.interactable = true;
                // Listeners are cleared first so that calling UpdatePanel again on the same row
                // does not stack several claim handlers.
                Btn.onClick.RemoveAllListeners();
                Btn.onClick.AddListener(() => GetPrizes(goal.Id));
                ButtonText.text = Mediator.Localize("take");
            }
            else
            {
                ClaimedPanel.SetActive(true);
                Btn.onClick.RemoveAllListeners();
                Btn.interactable = false;
                Btn.gameObject.SetActive(false);
            }
            switch (goal.GiftForGoal.Gift.Type)
            {
                case ShopItemType.HC:
                    GiftImage.sprite = Mediator.ResourceController.HcSprite;
                    break;
                case ShopItemType.SC:
                    GiftImage.sprite = Mediator.ResourceController.ScSprite;
                    // The SC reward scales with the player's level and the server parameter
                    // ScLevelKoeff. For example, 1 × 100 × level 4 × 0.5 gives "200".
                    GiftValue.text = (goal.GiftForGoal.Quantity * goal.GiftForGoal.Gift.Quantity *
                        GameContext.Instance.Player.Level * Mediator.NetworkManager.Storage.GetParameterValue<float>("ScLevelKoeff")).ToString();
                    break;
                case ShopItemType.Consumable:
                    // For consumables, GiftId is read as a ConsumableType. Any value other than
                    // Speed, Damage or Shield throws.
                    switch ((ConsumableType)goal.GiftForGoal.Gift.GiftId)
                    {
                        case ConsumableType.Speed:
                            GiftImage.sprite = Mediator.ResourceController.BoostConsumableSprite;
                            break;
                        case ConsumableType.Damage:
                            GiftImage.sprite = Mediator.ResourceController.DamageConsumableSprite;
                            break;
                        case ConsumableType.Shield:
                            GiftImage.sprite = Mediator.ResourceController.ShieldConsumableSprite;
                            break;
                        default: throw new ArgumentOutOfRangeException();
                    }
                    break;
                case ShopItemType.Box:
                    // The box case uses the mediator parameter, which is the same object stored in
                    // Mediator above. GiftId is cut to a byte before the BoxType cast, so only its
                    // low 8 bits count.
                    GiftImage.sprite = mediator.GetBoxSprite((BoxType)(byte)goal.GiftForGoal.Gift.GiftId);
                    break;
                default: throw new ArgumentOutOfRangeException();
            }
        }

        private void GetPrizes(int id)
        {
            // Only one callback is passed. DailyGoalRes checks Success itself.
            Mediator.NetworkManager.SendToServer(new ClaimDailyGoalGiftRequest(GameContext.Instance.Player.Id, id), true, DailyGoalRes);
        }
    }
}
