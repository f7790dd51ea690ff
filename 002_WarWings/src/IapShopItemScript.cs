/*
 * Fills one bank shop entry from a StoreShopItem and a step number: the avatar, the item picture
 * for that step, the name, the price and the currency icon. UpdatePanel must run first, because
 * BuyClick reads the stored item and mediator. BuyClick sends an analytics event, then buys
 * through the game context's purchaser. A successful box purchase opens the reward panel with the
 * box open result from the response.
 */
using System;
using MS.Data;
using MS.Data.Entity;
using MS.Data.Entity.Boxes;
using MS.Data.Entity.Stats;
using MS.Data.DTO.Response;
using MS.Data.DTO.Response.PlayerUpdate;
using WarWings.Context;
using WarWings.Helpers;
using WarWings.Mediators;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class IapShopItemScript : MonoBehaviour
{
    private StoreShopItem shopItem;
    private MainMenuMediator Mediator;
    
    
    public Text ShopItemName;
    public Text PriceText;
    public Text QuantityText;
    public Image ItemImage;
    public Image ItemAvatar;
    public Image CurrencyImage;
    public Image CardBackground;
    
    [Space(5)]
    
    public Sprite ScCurrencySprite1;
    public Sprite ScCurrencySprite2;
    public Sprite ScCurrencySprite3;
    public Sprite ScCurrencySprite4;
    public Sprite ScCurrencySprite5;
    [Space(5)]
    public Sprite HcCurrencySprite1;
    public Sprite HcCurrencySprite2;
    public Sprite HcCurrencySprite3;
    public Sprite HcCurrencySprite4;
    public Sprite HcCurrencySprite5;
    [Space(5)] 
    public Sprite HcBackground;
    public Sprite ScBackground;
    public Sprite BoxAvatar;


    /// <summary>
    /// For HC and SC, only steps 1 to 5 have a sprite. Any other step, and any other item type,
    /// returns null.
    /// </summary>
    Sprite GetSprite(ShopItemType type, int step, int itemId = 0)
    {
        switch (type)
        {
            case ShopItemType.HC:
                switch (step)
                {
                    case 1:
                        return HcCurrencySprite1;
                    case 2:
                        return HcCurrencySprite2;
                    case 3:
                        return HcCurrencySprite3;
                    case 4:
                        return HcCurrencySprite4;
                    case 5:
                        return HcCurrencySprite5;
                }

                break;
            case ShopItemType.SC:
                switch (step)
                {
                    case 1:
                        return ScCurrencySprite1;
                    case 2:
                        return ScCurrencySprite2;
                    case 3:
                        return ScCurrencySprite3;
                    case 4:
                        return ScCurrencySprite4;
                    case 5:
                        return ScCurrencySprite5;
                }

                break;
            // Box and consumable pictures ignore the step and come from the mediator by item id; a
            // box id is narrowed to a byte first.
            case ShopItemType.Box:
                return Mediator.GetBoxSprite((BoxType) (byte) itemId);
            case ShopItemType.Consumable:
                return Mediator.GetCOnsumableSprite((ConsumableType) itemId);
        }

        return null;
    }
    public void UpdatePanel(MainMenuMediator mediator, StoreShopItem item, int step)
    {
        Mediator = mediator;
        shopItem = item;
        // The currency icon is re-enabled on every call, because a real-money item hides it below.
        CurrencyImage.gameObject.SetActive(true);

        // Any item type other than these four throws, after the currency icon has already been
        // activated.
        switch (shopItem.ItemType)
        {
            case ShopItemType.HC:
                ShopItemName.text = $"{shopItem.ItemType} X {shopItem.ItemQuantity}";
                ItemAvatar.sprite = Mediator.ResourceController.HcSprite;

                break;
            case ShopItemType.SC:
                ShopItemName.text = $"{shopItem.ItemType} X {shopItem.ItemQuantity}";
                ItemAvatar.sprite = Mediator.ResourceController.ScSprite;
                break;
            case ShopItemType.Consumable:
                ItemAvatar.sprite = Mediator.GetCOnsumableSprite((ConsumableType) item.ItemId);
                break;
            case ShopItemType.Box:
                ShopItemName.text = $"{(BoxType) (byte) shopItem.ItemId} X {shopItem.ItemQuantity}";
                ItemAvatar.sprite = BoxAvatar;
                break;
            default:
                throw new ArgumentOutOfRangeException(nameof(shopItem.ItemType));
        }

        QuantityText.text = item.ItemQuantity.ToString();
        PriceText.text = item.Price.ToString();
        ItemImage.sprite = GetSprite(item.ItemType, step, item.ItemId);
        // The localized item name replaces any text written by the switch above.
        ShopItemName.text = mediator.Localize(item.Name);

        // A real-money price hides the icon and shows the item's PriceString instead of the
        // numeric price. Any other currency value keeps the icon with its previous sprite.
        switch (shopItem.Currency)
        {
            case Currency.HC:
                CurrencyImage.sprite = Mediator.ResourceController.HcSprite;
                break;
            case Currency.SC:
                CurrencyImage.sprite = mediator.ResourceController.ScSprite;
                break;
            case Currency.Real:
                CurrencyImage.gameObject.SetActive(false);
                PriceText.text = item.PriceString;
                break;
        }

        Mediator = mediator;
    }

    public void BuyClick()
    {
        // The attempt event is sent before the purchase starts, whatever the purchase's outcome.
        GameContext.Instance.SendAnalyticsEvent(Stat.GetBankPurchaseAttemptedEvent(
            GameContext.Instance.Player,
            shopItem.ExternalId));

        GameContext.Instance.Purchaser.Buy(
            shopItem.Id,
            (result, error, response) =>
            {
                // A failed purchase is only logged.
                if (!result)
                {
                    MyLogger.LogError("Buy error: " + error);
                    return;
                }

                // Only a box purchase with a successful response opens the XReward panel, passing
                // the box type and the open result as its arguments.
                if (shopItem.ItemType == ShopItemType.Box && response != null && response.Success)
                {
                    Mediator.PanelController.OpenPanel(
                        MyPanelType.XReward, 
                        new List<object> {(BoxType) (byte) shopItem.ItemId, response.BoxOpenResult});
                }
            });
    }
}
