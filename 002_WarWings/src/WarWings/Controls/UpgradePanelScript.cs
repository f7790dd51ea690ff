/*
 * Handles upgrade slots on the plane held by Mediator.Controller.CurrentPlane. Clicking an empty
 * slot or an existing upgrade stores the slot number, shows the info panel and rewires the shared
 * CurrencyButton. The button then sends either an upgrade or a reroll request, priced from the
 * stored slot price table. Both requests go to the server with onUpgradeResponse as the callback
 * for both outcomes, and it refreshes the plane on success.
 */
using System.Collections.Generic;
using System.Linq;
using MS.Data.DTO.Request;
using MS.Data.DTO.Response;
using MS.Data.Entity;
using UnityEngine;
using UnityEngine.UI;
using WarWings.Helpers;
using Text = UnityEngine.UI.Text;

namespace WarWings.Controls 
{
    public class UpgradePanelScript : MyPanel
    {
        public GameObject UpgradeContent;
        public GameObject ExistingUpgradePanel;
        public GameObject UpgradeButtonPanel;
        public GameObject LockedPanel;
        public Text UpgradeName;
        public Text UpgradeDescription;
        public Text Rarity;
        public GameObject UpgradeImprovmentLine;
        public CurrencyButton CurrencyButton;
        public Text UpgradeDisclaimer;
        public Color CommonColor;
        public Color UncommonColor;
        public Color RareColor;
        public StarsPanelScript StarsPanel;
        public SpecificationsPanelScript SpecificationPanel;
        public Text PlaneName;
        public GameObject UpgradeImprovementContent;
        public Image PlaneImage;
        public GameObject UpgradeInfoPanel;
        public CardsPanelWithEvolveScript Cardspanel;

        private PlaneUpgrade currentUpgrade;
        /// <summary>
        /// 1-based slot number used by the next request, set by the slot click methods.
        /// </summary>
        private int slotNo = 1;
        /// <summary>
        /// Indexed by slotNo - 1, so slot 1 maps to element 0.
        /// </summary>
        private List<ExistingUpgradeScript> existingUpgrades = new List<ExistingUpgradeScript>();

        /// <summary>
        /// Registered for both outcomes of a request, so it checks Success itself. A failed
        /// response is only logged.
        /// </summary>
        private void onUpgradeResponse(MsOperationResponse response)
        {
            if (!response.Success)
            {
                MyLogger.LogError("Upgrade was unsuccessful");
                return;
            }
            Mediator.Controller.RefreshPlane();

        }


        public override void OpenPanel(List<object> parameters = null)
        {
            gameObject.SetActive(true);
        }

        /// <summary>
        /// Prepares a new upgrade for an empty slot. It clears currentUpgrade, gives the button the
        /// upgrade price and label, and deselects every existing upgrade entry.
        /// </summary>
        public void EmptyUpgradeSlotClick(int slotNo)
        {
            
            this.slotNo = slotNo;
            currentUpgrade = null;
            var price = GetSlotPrice(Mediator.Controller.CurrentPlane.ModelId, (byte)slotNo);
            CurrencyButton.Button.gameObject.SetActive(true);
            CurrencyButton.ButtonText.text = Mediator.Localize("upgrade");
            UpgradeInfoPanel.SetActive(true);
            CurrencyButton.UpdatePanel(Mediator, price.UpgradeCurrency, price.UpgradePrice, "");
            // Listeners are removed before adding, so repeated slot clicks don't queue several
            // requests on one press.
            CurrencyButton.Button.onClick.RemoveAllListeners();
            CurrencyButton.Button.onClick.AddListener(() =>
            {
                UpgradeClick();
            });
            foreach (var upgrade in existingUpgrades)
            {
                upgrade.Deselect();
            }
        }

        public void ExistingUpgradeSlotClick(int slotNo, PlaneUpgrade upgrade, int rerolledUpgrade)
        {
            this.slotNo = slotNo;
            currentUpgrade = upgrade;
            CurrencyButton.Button.gameObject.SetActive(true);
            CurrencyButton.ButtonText.text = Mediator.Localize("reroll");
            UpgradeInfoPanel.SetActive(true);
            var price = GetSlotPrice(Mediator.Controller.CurrentPlane.ModelId, (byte)slotNo);
            // The reroll price depends on the rerolledUpgrade value passed in by the caller.
            CurrencyButton.UpdatePanel(Mediator, price.RerollCurrency, price.GetRerollPrice(rerolledUpgrade), "");
            CurrencyButton.Button.onClick.RemoveAllListeners();
            CurrencyButton.Button.onClick.AddListener(() =>
            {
                RerollClick();
            });
            foreach (var upgradeElement in existingUpgrades)
            {
                upgradeElement.Deselect();
            }
            // Selection happens after every entry is deselected, so only this slot's entry stays
            // selected. slotNo must not exceed existingUpgrades.Count.
            existingUpgrades[slotNo - 1].Select();
        }


        public void RerollClick()
        {
            // The boolean argument is true for a reroll and false for a new upgrade. The slot is
            // sent as a byte.
            Mediator.NetworkManager.SendToServer(new UpgradeRequest(Mediator.Controller.CurrentPlane.Id, true, (byte)slotNo), true, onUpgradeResponse, onUpgradeResponse);
        }

        public void UpgradeClick()
        {
            Mediator.NetworkManager.SendToServer(new UpgradeRequest(Mediator.Controller.CurrentPlane.Id, false, (byte)slotNo), true, onUpgradeResponse, onUpgradeResponse);
        }


        /// <summary>
        /// Looks for a price row for this model and slot, then falls back to the row with PlaneId 0
        /// for the same slot. For model 12 and slot 2 with no row of its own, it uses the PlaneId
        /// 0, slot 2 row. When neither exists, LogErrorWithThrow is called with the model and slot.
        /// </summary>
        private UpgradeSlotPrice GetSlotPrice(int modelId, byte slot)
        {
            var price = Mediator.NetworkManager.Storage.UpgradeSlotPrices.FirstOrDefault(p => p.PlaneId == modelId && p.Slot == slot);
            if (price == null)
            {
                price = Mediator.NetworkManager.Storage.UpgradeSlotPrices.FirstOrDefault(p => p.PlaneId == 0 && p.Slot == slot);
                if (price == null)
                {

                    MyLogger.LogErrorWithThrow($"Price was not found for plane {Mediator.Controller.CurrentPlane.ModelId} and slot {slot}");
                }
            }
            return price;
        }
    }
}
