/*
 * Shows and drives a plane-repair panel with a countdown, a repair price in HC or SC, and a
 * free-repair button that plays a rewarded video. UpdatePanel must run first: it stores the
 * mediator that FreeRepairClick later uses to send the ad request for the current plane.
 */
using System;
using MS.Data;
using MS.Data.DTO.Request;
using MS.Data.DTO.Request.Ad;
using MS.Data.Entity;
using UnityEngine;
using UnityEngine.UI;
using WarWings.Context;
using WarWings.Mediators;

namespace WarWings.Controls
{
    public class RepairPanelScript : MonoBehaviour
    {
        public Text TimerText;
        public Text PriceText;
        public Image CurrencyImage;
        public GameObject FreeButton;

        public MainMenuMediator Mediator;
        
        /// <summary>
        /// The free button shows only when an ad of type RepairWatch is available. The panel is
        /// activated if hidden.
        /// </summary>
        public void UpdatePanel(int price, Currency currency, int remainingSeconds, MainMenuMediator mediator)
        {
            this.Mediator = mediator;
            
            if (GameContext.Instance.IsAdAvailable(AdWatchType.RepairWatch, mediator))
            {
                FreeButton.SetActive(true);
            }
            else
            {
                FreeButton.SetActive(false);
            }

            if (!gameObject.activeSelf)
            {
                gameObject.SetActive(true);
            }

            // Only hours, minutes and seconds are formatted, so whole days are dropped. Example:
            // 90061 seconds (1 day, 1:01:01) shows as "01:01:01".
            var t = TimeSpan.FromSeconds(remainingSeconds);
            TimerText.text = string.Format("{0:D2}:{1:D2}:{2:D2}",
                t.Hours, 
                t.Minutes, 
                t.Seconds);
            
            PriceText.text = price.ToString();
            switch (currency)
            {
                case Currency.HC:
                    CurrencyImage.sprite = mediator.ResourceController.HcSprite;
                    break;
                case Currency.SC:
                    CurrencyImage.sprite = mediator.ResourceController.ScSprite;
                    break;
                // Any currency other than HC or SC throws. By then, the timer and price texts are
                // already set.
                default:
                    throw new ArgumentOutOfRangeException("Currency");
            }
        }

        public void HidePanel()
        {
            if (gameObject.activeSelf)
            {
                gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// On a completed video, a WatchAdForRepairRequest for the current plane is sent. Success
        /// and failure go to the same handler, Mediator.Controller.WatchAdResponse. If the video
        /// does not complete, nothing is sent.
        /// </summary>
        public void FreeRepairClick()
        {
            GameContext.Instance.ShowRewardedVideo((result => 
                { 
                    if (result)
                    {
                        Mediator.NetworkManager.SendToServer(new WatchAdForRepairRequest(Mediator.Controller.CurrentPlane.Id),
                            true, Mediator.Controller.WatchAdResponse, Mediator.Controller.WatchAdResponse);                    
                    }
                }), "skip_repair");
        }
    }
}
