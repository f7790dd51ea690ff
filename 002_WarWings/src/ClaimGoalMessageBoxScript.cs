/*
 * Shows a claim panel for a daily goal whose target has been reached but which is not yet marked
 * completed, with the goal text, the gift and the experience. GetPrizes sends a claim request for
 * the goal id stored by UpdatePanel. On success, DailyGoalRes marks that goal completed in
 * GameContext. It then reopens the panel for the next claimable goal, or hides the panel if there
 * is none, so several goals can be claimed one after another.
 */
using System.Linq;
using MS.Data.Entity;
using MS.Data.Entity.DailyGoals;
using MS.Data.DTO.Request;
using MS.Data.DTO.Response;
using MS.Data.DTO.Response.PlayerUpdate;
using WarWings.Context;
using WarWings.Controls;
using WarWings.Helpers;
using WarWings.Mediators;
using UnityEngine;
using UnityEngine.UI;

public class ClaimGoalMessageBoxScript : MonoBehaviour
{
    public Text GoalText;
    public Image GiftImage;
    public Text GiftValue;
    public Text ExpValue;

    MainMenuMediator mediator;
    int goalForPlayerId;

    /// <summary>
    /// A failure or an unexpected response type is only logged; the panel stays open and the local
    /// goal is unchanged.
    /// </summary>
    private void DailyGoalRes(MsOperationResponse response)
    {
        if (!response.Success)
        {
            MyLogger.LogError("Claim daily goal gift response error: " + response.Message);
            return;
        }

        if (!(response is ClaimDailyGoalGiftResponse))
        {
            MyLogger.LogError("Wrong response type, expected ClaimDailyGoalGiftResponse");
            return;
        }
        
        var localGoal = GameContext.Instance.DailyGoals.FirstOrDefault(g => g.Id == goalForPlayerId);
        if (localGoal != null)
        {
            localGoal.Completed = true;
        }

        // A goal is claimable when its current value has reached its goal value and it is not
        // completed. The goal just claimed no longer matches, because it was marked above.
        var completedGoal = GameContext.Instance.DailyGoals
            .FirstOrDefault(g => g.CurrentGoalValue >= g.DailyGoal.GoalValue && !g.Completed);

        if (completedGoal != null)
        {
            UpdatePanel(mediator, completedGoal);
            return;
        }
        
        gameObject.GetComponent<InfoPanel>().Hide();
    }

    public void GetPrizes()
    {
        mediator.NetworkManager.SendToServer(
            new ClaimDailyGoalGiftRequest(GameContext.Instance.Player.Id, goalForPlayerId),
            true,
            DailyGoalRes
        );
    }

    public void UpdatePanel(MainMenuMediator mediator, GoalForPlayer goalForPlayer)
    {
        // The id and mediator are stored before the check, so they are updated even when this
        // goal's panel is not shown.
        goalForPlayerId = goalForPlayer.Id;
        this.mediator = mediator;
        if (goalForPlayer.CurrentGoalValue < goalForPlayer.DailyGoal.GoalValue || goalForPlayer.Completed)
        {
            return;
        }

        GoalText.text = mediator.Localize(goalForPlayer.DailyGoal.TextKey)
            .Replace("%N%", goalForPlayer.DailyGoal.GoalValue.ToString());

        // The total gift is the gift-for-goal quantity times the gift's own quantity, for example
        // 2 × 50 = 100.
        GiftValue.text =
            (goalForPlayer.GiftForGoal.Quantity * goalForPlayer.GiftForGoal.Gift.Quantity).ToString();
        ExpValue.text = goalForPlayer.DailyGoal.Experience.ToString();

        switch (goalForPlayer.GiftForGoal.Gift.Type)
        {
            case ShopItemType.HC:
                GiftImage.sprite = mediator.ResourceController.HcSprite;
                break;
            case ShopItemType.SC:
                GiftImage.sprite = mediator.ResourceController.ScSprite;
                // Soft currency is also multiplied by the float ScLevelKoeff parameter, so 2, 50
                // and 1.5 give 150.
                GiftValue.text = (goalForPlayer.GiftForGoal.Quantity *
                                  goalForPlayer.GiftForGoal.Gift.Quantity *
                                  mediator.NetworkManager.Storage.GetParameterValue<float>("ScLevelKoeff")).ToString();
                break;
            case ShopItemType.Consumable:
                // For consumables the gift id is read as a ConsumableType, and any type without a
                // sprite here throws.
                switch ((ConsumableType) goalForPlayer.GiftForGoal.Gift.GiftId)
                {
                    case ConsumableType.Speed:
                        GiftImage.sprite = mediator.ResourceController.BoostConsumableSprite;
                        break;
                    case ConsumableType.Damage:
                        GiftImage.sprite = mediator.ResourceController.DamageConsumableSprite;

                        break;
                    case ConsumableType.Shield:
                        GiftImage.sprite = mediator.ResourceController.ShieldConsumableSprite;
                        break;
                    default:
                        throw new System.ArgumentOutOfRangeException();
                }

                break;
            case ShopItemType.Box:
                // A box gift id is narrowed to a byte before it is read as a BoxType.
                GiftImage.sprite =
                    mediator.GetBoxSprite((MS.Data.Entity.Boxes.BoxType) (byte) goalForPlayer.GiftForGoal.Gift.GiftId);

                break;
            default:
                throw new System.ArgumentOutOfRangeException();
        }

        gameObject.GetComponent<InfoPanel>().Show("");
    }
}
