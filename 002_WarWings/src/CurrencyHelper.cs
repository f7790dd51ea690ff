using System;
using MS.Data.Entity;

/// <summary>
/// Two-way mapping between shop item types and currencies. Only HC and SC map; anything else
/// throws ArgumentException naming the value.
/// </summary>
public static class CurrencyHelper
{
    public static Currency GetCurrency(ShopItemType shopItemType)
    {
        switch (shopItemType)
        {
            case ShopItemType.HC:
                return Currency.HC;
            case ShopItemType.SC:
                return Currency.SC;
        }

        throw new ArgumentException(shopItemType.ToString());
    }

    public static ShopItemType GetShopItemType(Currency currency)
    {
        switch (currency)
        {
            case Currency.HC:
                return ShopItemType.HC;
            case Currency.SC:
                return ShopItemType.SC;
        }

        throw new ArgumentException(currency.ToString());
    }
}
