using System;
using MS.Data.Entity;

/// <summary>
/// Two-way mapping between shop item types and currencies. Only UROX and SKYCOIN map; anything else
/// throws ArgumentException naming the value.
/// </summary>
public static class CurrencyHelper
{
    public static Currency GetCurrency(ShopItemType shopItemType)
    {
        switch (shopItemType)
        {
            case ShopItemType.UROX:
                return Currency.UROX;
            case ShopItemType.SKYCOIN:
                return Currency.SKY_COIN;
        }

        throw new ArgumentException(shopItemType.ToString());
    }

    public static ShopItemType GetShopItemType(Currency currency)
    {
        switch (currency)
        {
            case Currency.UROX:
                return ShopItemType.UROX;
            case Currency.SKY_COIN:
                return ShopItemType.SKYCOIN;
        }

        throw new ArgumentException(currency.ToString());
    }
}
