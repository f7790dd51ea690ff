/*
 * Sets up a button for one upgrade slot of a player's plane. UpdatePanel stores the plane id and
 * mediator, fills the localized label, price and currency icon from an UpgradeSlotPrice, and
 * registers a click handler. That handler passes the slot number to the mediator's upgrade panel.
 */
using System;
using MS.Data;
using MS.Data.DTO.Request;
using MS.Data.Entity;
using UnityEngine;
using UnityEngine.UI;
using WarWings.Mediators;

namespace WarWings.Controls
{
    public class UpgradeButtonScript : MonoBehaviour
    {
        public Text UpgradeText;
        public Text PriceText;
        public Image CurrencyImage;
        public Sprite HCCurrency;
        public Sprite SCCurrency;
        public Button SlotButton;
        public int slotNo;
        
        private int PlayerPlaneId;
        private MainMenuMediator Mediator;

        /// <summary>
        /// The slot number comes from price.Slot and overwrites any value set in the inspector. A
        /// currency other than HC or SC throws after the price text is set.
        /// </summary>
        public void UpdatePanel(int playerPlaneId, MainMenuMediator mediator, UpgradeSlotPrice price)
        {
            this.PlayerPlaneId = playerPlaneId;
            this.Mediator = mediator;
            this.slotNo = price.Slot;
            
            UpgradeText.text = mediator.Localize("upgrade_button");
            
            PriceText.text = price.UpgradePrice.ToString();
            switch (price.UpgradeCurrency)
            {
                case Currency.HC:
                    CurrencyImage.sprite = HCCurrency;
                    break;
                case Currency.SC:
                    CurrencyImage.sprite = SCCurrency;
                    break;
                default:
                    throw new ArgumentOutOfRangeException("Currency");
            }
            
            // AddListener adds to any listeners already registered. The lambda reads the slotNo
            // field when clicked, so it uses the slot from the most recent UpdatePanel call.
            SlotButton.onClick.AddListener(()=>
            {
                Mediator.UpgradePanel.EmptyUpgradeSlotClick(slotNo);
            });
        }

        public void UpgradeClick()
        {
        }   
    }
}
