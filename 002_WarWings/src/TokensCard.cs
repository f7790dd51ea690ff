/*
 * Puts a tokens item's sprite, name and quantity on its card.
 */
using UnityEngine;
using UnityEngine.UI;

public class TokensCard : CardBase
{
    public void Init(string name, int quantity, Sprite sprite)
    {
        ItemImage.sprite = sprite;
        NameText.text = name;
        QuantityText.text = quantity.ToString();
    }
}
