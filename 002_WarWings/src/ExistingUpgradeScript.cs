/*
 * Fills one existing-upgrade slot with the upgrade's localized name and a panel tint chosen by
 * rarity. It shows the reroll price for the given reroll count, with an HC or SC icon. It also
 * rewires the slot button so a click reports the slot, upgrade and reroll count to the mediator's
 * upgrade panel. Select and Deselect only toggle the highlight image.
 */
using System;
using MS.Data.Entity;
using UnityEngine;
using UnityEngine.UI;
using WarWings.Mediators;

public class ExistingUpgradeScript : MonoBehaviour
{
    public Text UpgradeName;
    public Image PanelToColor;

    public Color CommonColor;
    public Color UncommonColor;
    public Color RareColor;

    public Text PriceText;
    public Image CurrencyImage;
    public Sprite HCCurrency;
    public Sprite SCCurrency;

    private MainMenuMediator Mediator;
    private int SlotNo;

    public Button SlotButton;

    public Image SelectedImage;
    public void UpdatePanel(MainMenuMediator mediator, int rerollsCount, PlaneUpgrade upgrade, UpgradeSlotPrice price, int slotNo)
    {
        UpgradeName.text = mediator.Localize(upgrade.NameKey);
        Mediator = mediator;
        SlotNo = slotNo;
        // A rarity other than the three listed throws, after the name text has already been set.
        switch (upgrade.Rarity)
        {
            case Rarity.Common:
                PanelToColor.color = CommonColor;
                break;
            case Rarity.Uncommon:
                PanelToColor.color = UncommonColor;
                break;
            case Rarity.Rare:
                PanelToColor.color = RareColor;
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }

        // The price depends on the rerollsCount passed in, so the caller must pass the current
        // count for the shown price to match.
        PriceText.text = price.GetRerollPrice(rerollsCount).ToString();
        switch (price.RerollCurrency)
        {
            case Currency.HC:
                CurrencyImage.sprite = HCCurrency;
                break;
            case Currency.SC:
                CurrencyImage.sprite = SCCurrency;
                break;
            default:
                // Only HC and SC have icons.
                throw new ArgumentOutOfRangeException("Currency");
        }

        // The earlier listener goes, so a click sends only this update's values.
        SlotButton.onClick.RemoveAllListeners();
        // The lambda reads the Mediator and SlotNo fields when clicked, but it captures upgrade
        // and rerollsCount from this call.
        SlotButton.onClick.AddListener(() => Mediator.UpgradePanel.ExistingUpgradeSlotClick(SlotNo, upgrade, rerollsCount));
    }

    public void RerollClick()
    {

    }

    /// <summary>
    /// Select and Deselect change only the highlight image's visibility, not the slot's data or
    /// button.
    /// </summary>
    public void Select()
    {
        SelectedImage.enabled = true;
    }

    public void Deselect()
    {
        SelectedImage.enabled = false;
    }
}
