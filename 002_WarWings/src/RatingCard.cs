/*
 * Shows a rating's sprite, name and quantity, tinting the top image, item image and quantity text
 * with the rating color.
 */
using MS.Data.Entity;
using UnityEngine;
using UnityEngine.UI;

public class RatingCard: CardBase
{
    public Image TopImage;

    public void Init(string name, int quantity, Sprite sprite, Color ratingColor)
    {
        ItemImage.sprite = sprite;
        NameText.text = name;
        QuantityText.text = quantity.ToString();
        TopImage.color = ratingColor;
        ItemImage.color = ratingColor;
        QuantityText.color = ratingColor;
    }
}
