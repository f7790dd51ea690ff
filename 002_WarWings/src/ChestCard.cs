/*
 * Shows a chest's sprite, name and quantity, and applies the rarity color to the top image and the
 * quantity text but not to the item image.
 */
using MS.Data.Entity;
using UnityEngine;
using UnityEngine.UI;

public class ChestCard : CardBase
{
    public Image TopImage;

    public void Init(string name, int quantity, Sprite sprite, Color rarityColor)
    {
        ItemImage.sprite = sprite;
        NameText.text = name;
        QuantityText.text = quantity.ToString();
        TopImage.color = rarityColor;
        QuantityText.color = rarityColor;

    }
}
