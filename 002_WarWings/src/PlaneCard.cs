/*
 * Fills a plane card with its sprite, name and quantity, plus its ability icon, name and
 * description and its class name, each value going straight to its field.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlaneCard : CardBase
{
    public Image AbilitySprite;
    public Text AbilityName;
    public Text AbilityDescription;
    public Text ClassName;

    public void Init(string name, int quantity, Sprite itemSprite, Sprite abilitySprite, string abilityName,
        string abilityDescription, string className)
    {
        ItemImage.sprite = itemSprite;
        NameText.text = name;
        QuantityText.text = quantity.ToString();
        AbilitySprite.sprite = abilitySprite;
        AbilityName.text = abilityName;
        AbilityDescription.text = abilityDescription;
        ClassName.text = className;
    }
}
