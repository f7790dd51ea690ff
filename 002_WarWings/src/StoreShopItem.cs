/*
 * Builds a shop item from a base ShopItem plus store-supplied strings, copying the base item's
 * fields but taking Price from the price argument.
 */
using MS.Data.Entity;

public class StoreShopItem : ShopItem
{
	public string Name;
		
	public string PriceString;

	public string IsoCurrencyCode;

	public StoreShopItem(ShopItem shopItem, string name,string priceString, string isoCurrencyCode, float price)
	{
		Name = shopItem.Name;
		PriceString = priceString;
		IsoCurrencyCode = isoCurrencyCode;
		ExternalId = shopItem.ExternalId;
		ItemQuantity = shopItem.ItemQuantity;
		Price = price;
		Currency = shopItem.Currency;
		ItemType = shopItem.ItemType;
		Id = shopItem.Id;
		ItemId = shopItem.ItemId;
	}
}
