/*
 * Shows one selectable language row. UpdatePanel sets the flag and label for a locale, and ticks
 * the row when it matches the game's current locale. A click on an unticked row first runs the
 * parent's callback. It then ticks this row and stores its locale in the game context under
 * "locale".
 */
using System;
using MS.Data.Entity;
using UnityEngine;
using UnityEngine.UI;
using WarWings.Context;
using WarWings.Helpers;

public class LanguageLineItem : MonoBehaviour
{
    public Image FlagImage;
    public Text LanguageName;
    public Image CheckImage;
    public Sprite EnglishFlag;
    public Sprite RussianFlag;
    
    private Locales locale;
    private bool selected;
    private GameObject parent;
    private Action parentClickCallback;

    /// <summary>
    /// Clears the tick before matching, so a reused row starts unticked. An unsupported locale is
    /// logged and returns before the current-locale check, so the row stays unticked.
    /// </summary>
    public void UpdatePanel(Locales locale, Action clickCallback)
    {
        this.locale = locale;
        selected = false;
        CheckImage.enabled = false;
        parentClickCallback = clickCallback;
        switch (locale)
        {
            case Locales.English:
                FlagImage.sprite = EnglishFlag;
                LanguageName.text = "English";
                break;
            case Locales.Russian:
                FlagImage.sprite = RussianFlag;
                LanguageName.text = "Русский";
                break;
            default:
                MyLogger.LogError("Unknown locale: " + locale.ToString());
                return;
        }

        if (GameContext.Instance.Locale == locale)
        {
            SetChecked();
        }
    }

    public void SetUnchecked()
    {
        selected = false;
        CheckImage.enabled = false;
    }

    public void SetChecked()
    {
        selected = true;
        CheckImage.enabled = true;
        GameContext.Instance.ChangeProperty("locale", locale);
    }

    public void OnClick()
    {
        if (!selected)
        {
            parentClickCallback();
            SetChecked();
        }
    }
}
