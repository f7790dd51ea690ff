/*
 * Fields shared by the card views: item type, item image, name text and quantity text.
 */
using MS.Data.Entity;
using UnityEngine;
using UnityEngine.UI;

public class CardBase : MonoBehaviour
{
    public ShopItemType Type;
    public Image ItemImage;
    public Text NameText;
    public Text QuantityText;

}
