/*
 * Sets up a price or balance button: UpdatePanel writes the amount, picks the icon by currency and
 * replaces the click action, which OnClick runs when one is set.
 */
using MS.Data.Entity;
using System;
using UnityEngine;
using UnityEngine.UI;
using WarWings.Mediators;

public class CurrencyButton : MonoBehaviour
{
    public Text ValueText;
    public Image CurrencyImage;
    public Button Button;
    public Text ButtonText;

    public Action OnClickDelegate;

    public void OnClick()
    {
        // With a null action, the UpdatePanel default, a click does nothing.
        if(OnClickDelegate != null)
        {
            OnClickDelegate();
        }
    }

    public void SetButtonText(string buttonText)
    {
        // Blank or whitespace text leaves the current label as it is.
        if(!string.IsNullOrWhiteSpace(buttonText))
        {
            ButtonText.text = buttonText;
        }
    }

    /// <summary>
    /// HC and SC read sprites from the mediator. Real never touches the mediator and keeps the
    /// current image.
    /// </summary>
    public void UpdatePanel(MediatorBase mediator, Currency currency, float value, string currencySymbol = "", Action onClickDelegate = null, string buttontext="")
    {
        // Each call replaces the earlier action, so passing none clears it.
        OnClickDelegate = onClickDelegate;
        SetButtonText(buttontext);
        ValueText.text = value.ToString();
        switch (currency)
        {
            case Currency.HC:
                CurrencyImage.sprite = mediator.ResourceController.HcSprite;
                break;
            case Currency.SC:
                CurrencyImage.sprite = mediator.ResourceController.ScSprite;
                break;
            case Currency.Real:
                // Real shows the amount followed by the symbol, so 4.99 and "$" give "4.99 $".
                ValueText.text = value.ToString() + " " + currencySymbol;
                break;
            default:
                // The action and amount text are already updated by the time this throws.
                throw new ArgumentOutOfRangeException("Currency: " + currency.ToString());
        }
    }

    public void SetInteractable(bool state)
    {
        Button.interactable = state;
    }
}
