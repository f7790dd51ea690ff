/*
 * Fills a booster card from plain values: name, quantity, description and type go to the text
 * fields, and one color tints both card halves and the item image.
 */
using MS.Data.Entity;
using UnityEngine;
using UnityEngine.UI;

public class BoosterCard : CardBase
{
    public Image TopCard;
    public Image BottomCard;
    public Text DescriptionText;
    public Text TypeText;

    public void Init(string name, string description, string typeName, int quantity, Sprite sprite, Color cardColor)
    {
        ItemImage.sprite = sprite;
        NameText.text = name;
        QuantityText.text = quantity.ToString();
        DescriptionText.text = description;
        TypeText.text = typeName;
        TopCard.color = cardColor;
        BottomCard.color = cardColor;
        ItemImage.color = cardColor;
    }

}
