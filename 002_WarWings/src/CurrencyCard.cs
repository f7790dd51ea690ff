/*
 * Puts a currency item's sprite, name and quantity on its card.
 */
using UnityEngine;

public class CurrencyCard : CardBase
{
    public void Init(string name, int quantity, Sprite sprite)
    {
        ItemImage.sprite = sprite;
        NameText.text    = name;
        QuantityText.text = quantity.ToString();
    }
}
