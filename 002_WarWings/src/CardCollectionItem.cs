/*
 * Fills one card view from an UpgradeCard. The background sprite comes from the card's rarity, up
 * to three parameter lines are shown, and one letter is added per supported plane class. Init
 * stores the player card id and the callback, and OnClick later hands that id back to the
 * callback. A null card shows the empty-card sprite and skips everything after it.
 */
using WarWings.Mediators;
using System;
using MS.Data.Entity;
using MS.Data.Entity.Upgrades;
using MS.Data.Extensions;
using UnityEngine;
using UnityEngine.UI;

public class CardCollectionItem : MonoBehaviour
{
    private MainMenuMediator _mediator;
    private Action<int> _onClick;
    private bool _isEmpty;
    private int _id;

    public Image BackGroundImage;
    public Image SelectedImage;
    public Text Parameter1Text;
    public Text Parameter2Text;
    public Text Parameter3Text;
    public Text SupportedPlaneClassesText;

    /// <summary>
    /// None hides the line. Otherwise the enum name and value are printed and wrapped in a
    /// rich-text color tag. For example, value 5 gives "X +5" in blue and -3 gives "X -3" in red.
    /// Zero gets no plus sign and is shown in red, because only positive values count as gains.
    /// </summary>
    private void SetParameter(Text parameterText, UpgradeParameter parameter, float value)
    {
        if(parameter != UpgradeParameter.None)
        {
            parameterText.text = string.Format("{0} {1}{2}", parameter, value > 0 ? "+" : "", value);
            if(value>0f)
            {
                parameterText.text = string.Concat("<color=blue>", parameterText.text, "</color>");
            }
            else
            {
                parameterText.text = string.Concat("<color=red>", parameterText.text, "</color>");
            }
            parameterText.gameObject.SetActive(true);
        }
        else
        {
            parameterText.gameObject.SetActive(false);
        }
    }

    public void OnClick()
    {
        if (_onClick != null)
        {
            _onClick(_id);
        }
    }

    /// <summary>
    /// With the defaults (id 0, no callback), OnClick does nothing.
    /// </summary>
    public void Init(MainMenuMediator mediator, UpgradeCard card, int playerCardId = 0, Action<int> onClick = null, bool selected = false)
    {
        _onClick = onClick;
        _id = playerCardId;
        _mediator = mediator;
        if (selected)
        {
            SelectedImage.gameObject.SetActive(true);
        }
        else
        {
            SelectedImage.gameObject.SetActive(false);
        }
        // The early return leaves the parameter and class texts as they were before.
        if(card == null)
        {
            BackGroundImage.sprite = _mediator.ResourceController.EmptyCardSprite;
            _isEmpty = true;
            return;
        }

        _isEmpty = false;
        switch (card.Rarity)
        {
            case Rarity.Common:
                BackGroundImage.sprite = _mediator.ResourceController.CommonCardSprite;
                break;
            case Rarity.Rare:
                BackGroundImage.sprite = _mediator.ResourceController.RareCardSprite;
                break;
            case Rarity.Legendary:
                // Legendary uses the uncommon sprite. Any rarity not listed throws.
                BackGroundImage.sprite = _mediator.ResourceController.UncommonCardSprite;
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }
        
        SetParameter(Parameter1Text, card.Parameter1, card.Value1);
        SetParameter(Parameter2Text, card.Parameter2, card.Value2);
        SetParameter(Parameter3Text, card.Parameter3, card.Value3);

        // Each enum flag fully contained in SuportedPlaneClasses adds the first character of its
        // name. The text is appended to rather than reset, so it follows whatever it already held.
        // A flag whose value is zero would match every card.
        foreach (var planeClass in EnumExtensions.GetValues<SupportedPlaneClass>())
        {
            if((card.SuportedPlaneClasses & planeClass) == planeClass)
            {
                SupportedPlaneClassesText.text += planeClass.ToString()[0];
            }
        }
    }
}
