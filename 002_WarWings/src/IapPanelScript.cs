/*
 * Shows the in-app shop. Opening picks a tab from the first parameter, and each tab filters the
 * purchaser's store items by item type. UpdateContent then rebuilds the item list from a prefab,
 * and every open sends an analytics event.
 */
using System.Collections.Generic;
using System.Linq;
using MS.Data.Entity;
using UnityEngine;
using WarWings.Context;
using WarWings.Helpers;

public class IapPanelScript : MyPanel
{
    public Color ActiveColor;
    public Color InactiveButton;
    public Transform Content;
    public GameObject Item;

    public override void OpenPanel(List<object> parameters = null)
    {
        gameObject.SetActive(true);

        ShopItemType tabType;
        // With no parameters, an error is logged and the soft currency tab opens.
        if (parameters == null || parameters.Count == 0)
        {
            MyLogger.LogError("IapPanel initialized without parameter");
            tabType = ShopItemType.SC;
        }
        else
        {
            // The first parameter is unboxed as a ShopItemType; a boxed value of an unrelated
            // type, such as a string, throws InvalidCastException.
            tabType = (ShopItemType) parameters[0];
        }

        // Only HC, SC and Box are handled; any other type, such as Consumable, leaves the current
        // content in place.
        switch (tabType)
        {
        case ShopItemType.HC:
            HcTabClick();
            break;
        case ShopItemType.SC:
            ScTabClick();
            break;
        case ShopItemType.Box:
            BoxTabClick();
            break;
        }

        GameContext.Instance.SendAnalyticsEvent(MS.Data.Entity.Stats.Stat.GetBankScreenOpenedEvent(GameContext.Instance.Player));
    }

    public void ScTabClick()
    {
        UpdateContent(GameContext.Instance.Purchaser.StoreShopItems.Where(s => s.ItemType == ShopItemType.SC).ToList());
    }

    public void BoxTabClick()
    {
        UpdateContent(GameContext.Instance.Purchaser.StoreShopItems.Where(s => s.ItemType == ShopItemType.Box).ToList());
    }

    public void HcTabClick()
    {
        UpdateContent(GameContext.Instance.Purchaser.StoreShopItems.Where(s => s.ItemType == ShopItemType.HC).ToList());
    }

    public void ConsumablesTabClick()
    {
        UpdateContent(GameContext.Instance.Purchaser.StoreShopItems.Where(s => s.ItemType == ShopItemType.Consumable).ToList());
    }
    

    public void UpdateContent(List<StoreShopItem> list)
    {
        foreach (Transform item in Content)
        {
            Destroy(item.gameObject);
        }

        // Numbering starts at 1, and the lambda captures i, so three items get 1, 2 and 3.
        var i = 1;

        list.ForEach(shopItem =>
        {
            GameObject shopItemObject = Instantiate(Item, Content);
            shopItemObject.GetComponent<IapShopItemScript>().UpdatePanel(Mediator, shopItem, i++);
        });
    }
}
