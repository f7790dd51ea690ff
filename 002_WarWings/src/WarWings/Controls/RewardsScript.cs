/*
 * Shows the post-match reward cards and runs the offer that doubles small box tokens for watching
 * an ad. UpdatePanel stores the mediator and match info and must come first, because
 * UpdateRewardsPanel, Getx2Click and WatchAdResponse all read those fields. UpdateRewardsPanel
 * rebuilds the cards and decides whether the x2 button and the no-rewards text are shown.
 * Getx2Click plays a rewarded video and, once it completes, sends a request to the server. A
 * successful reply doubles the stored small-token amount in place and redraws.
 */
using System.Linq;

using MS.Data.DTO.Request.Ad;
using MS.Data.DTO.Response;
using MS.Data.Entity;
using MS.Data.Entity.Wallet;

using UnityEngine;
using UnityEngine.UI;

using WarWings.Context;
using WarWings.Mediators;

namespace WarWings.Controls
{
    public class RewardsScript : MonoBehaviour
    {
        /// <summary>
        /// Scale handed to the mediator for every card it builds.
        /// </summary>
        public float CardsScale;

        public GameObject RewardsContent;

        public GameObject Getx2Button;

        public Text NoRewardsText;

        public Text ButtonTakeText;
        
        private LastMatchInfo matchInfo;
        
        private GamePlayScreenMediator mediator;

        /// <summary>
        /// Rebuilds every card from matchInfo and sets the x2 button, the no-rewards text and the
        /// button caption; it can run repeatedly, as after a doubling.
        /// </summary>
        void UpdateRewardsPanel()
        {
            foreach (Transform card in RewardsContent.transform)
            {
                Destroy(card.gameObject);
            }

            bool isAny = false;

            // Token rewards are found by matching currency ids against the storage's small and
            // large box token entries; either may be absent and then comes back null.
            CurrencyValue smallTokens = matchInfo.Event.Rewards.Currencies.FirstOrDefault(c => c.CurrencyId == mediator.NetworkManager.Storage.GetSmallBoxTokens().Id);
            CurrencyValue largeTokens = matchInfo.Event.Rewards.Currencies.FirstOrDefault(c => c.CurrencyId == mediator.NetworkManager.Storage.GetLargeBoxTokens().Id);

            if (smallTokens != null && smallTokens.Value > 0)
            {
                Instantiate(mediator.GetCard(ShopItemType.SmallBoxTokens, (int) smallTokens.Value, 0, CardsScale), RewardsContent.transform);
                isAny = true;

                // With small tokens, x2 is switched on only if SC was also earned; with small
                // tokens but no SC the state set in UpdatePanel stays. Without small tokens it is
                // switched off.
                if (matchInfo.Event.Rewards.SC > 0)
                {
                    Getx2Button.SetActive(true);
                }
            }
            else
            {
                Getx2Button.SetActive(false);
            }
            
            if (largeTokens != null && largeTokens.Value > 0)
            {
                Instantiate(mediator.GetCard(ShopItemType.LargeBoxTokens, (int) largeTokens.Value, 0, CardsScale), RewardsContent.transform);
                isAny = true;
            }

            // SC shows only when positive, but Rating shows for any non-zero value, so a rating
            // loss also gets a card.
            if (matchInfo.Event.Rewards.SC > 0)
            {
                Instantiate(mediator.GetCard(ShopItemType.SC, matchInfo.Event.Rewards.SC, 0, CardsScale), RewardsContent.transform);
                isAny = true;
            }

            if (matchInfo.Event.Rewards.Rating != 0)
            {
                Instantiate(mediator.GetCard(ShopItemType.Rating, matchInfo.Event.Rewards.Rating, 0, CardsScale), RewardsContent.transform);
                isAny = true;
            }

            // With no cards the caption reads leave and x2 is hidden; otherwise it reads claim.
            if (!isAny)
            {
                NoRewardsText.enabled = true;
                ButtonTakeText.text = mediator.Localize("leave");
                Getx2Button.SetActive(false);
            }
            else
            {
                NoRewardsText.enabled = false;
                ButtonTakeText.text = mediator.Localize("claim");
            }

            // The ad check runs last, so it overrides every earlier step that showed the x2
            // button.
            if (!GameContext.Instance.IsAdAvailable(AdWatchType.IncreasePrizeWatch, mediator))
            {
                Getx2Button.SetActive(false);
            }
        }

        public void UpdatePanel(GamePlayScreenMediator mediator, LastMatchInfo matchInfo)
        {
            this.mediator = mediator;
            this.matchInfo = matchInfo;

            // Shows x2 when an ad is available; UpdateRewardsPanel may hide it again, for example
            // when there are no small tokens.
            if (GameContext.Instance.IsAdAvailable(AdWatchType.IncreasePrizeWatch, mediator)) 
            {
                Getx2Button.SetActive(true);
            }
            UpdateRewardsPanel();
        }
        
        /// <summary>
        /// Serves as both the success and the error handler. On success the small-token amount is
        /// doubled in place inside matchInfo, so 5 tokens become 10 and every later redraw keeps
        /// the doubled value. The button is then hidden.
        /// </summary>
        public void WatchAdResponse(MsOperationResponse response)
        {
            if (response.Success)
            {
                CurrencyValue smallTokens = matchInfo.Event.Rewards.Currencies.FirstOrDefault(c => c.CurrencyId == mediator.NetworkManager.Storage.GetSmallBoxTokens().Id);

                if (smallTokens != null && smallTokens.Value > 0)
                {
                    smallTokens.Value *= 2;
                    UpdateRewardsPanel();
                    Getx2Button.SetActive(false);
                }
            }
        }

        public void Getx2Click()
        {
            // Without small tokens the click does nothing and no video is shown.
            CurrencyValue smallTokens = matchInfo.Event.Rewards.Currencies.FirstOrDefault(c => c.CurrencyId == mediator.NetworkManager.Storage.GetSmallBoxTokens().Id);

            if (smallTokens != null && smallTokens.Value > 0)
            {
                GameContext.Instance.ShowRewardedVideo(
                    result =>
                    {
                        // Only a completed video sends the request. The lambda reads
                        // smallTokens.Value at that moment, so the request carries the amount as
                        // it is then.
                        if (result)
                        {
                            mediator.NetworkManager.SendToServer(
                                new WatchAdForPrizeRequest((int)smallTokens.Value),
                                true,
                                WatchAdResponse,
                                WatchAdResponse);
                        }

                        return;
                    }, "reward_screen");
            }
        }
    }
}
