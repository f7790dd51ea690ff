/*
 * Shows an upgrade card whose color tints the top, frame, rarity text and optional bottom image.
 * Init sets the display, and UpdateCard binds an id, a click action and the selection mark.
 * OnClick passes that id to the action.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class PlaneUpgradeCard : CardBase
{
    public Text RarityText;
    public Text ParametersText;
    public Text ClassText;
    public Text SlotText;

    public Image SelectedImage;
    public Image TopImage;
    public Image RarityFrame;
    public Image BottomImage;
    public Image MultiClassImage;

    private Action<int> _onClick;
    private int _id;

    public void OnClick()
    {
        if (_onClick != null)
        {
            _onClick(_id);
        }
    }

    public void Init(string name, string rarityText, string parametersText, string classText, string slotText,
        Color color, bool isMultiClass, Sprite itemSprite)
    {
        NameText.text = name;
        RarityText.text = rarityText;
        ParametersText.text = parametersText;
        ClassText.text = classText;
        SlotText.text = slotText;
        TopImage.color = color;
        RarityFrame.color = color;
        RarityText.color = color;

        // The bottom image is optional, and the card still fills without it.
        if (BottomImage != null)
        {
            BottomImage.color = color;
        }

        if (isMultiClass)
        {
            MultiClassImage.enabled = true;
        }
        else
        {
            MultiClassImage.enabled = false;
        }

        // A null sprite keeps the image already on the card.
        if (itemSprite != null)
        {
            ItemImage.sprite = itemSprite;
        }
    }

    /// <summary>
    /// Called with no arguments, it clears the action and hides the selection mark, so clicks do
    /// nothing.
    /// </summary>
    public void UpdateCard(int playerCardId = 0, Action<int> onClick = null, bool selected = false)
    {
        _id = playerCardId;
        _onClick = onClick;
        if (selected) { SelectedImage.gameObject.SetActive(true); }
        else { SelectedImage.gameObject.SetActive(false); }

    }

}
