/*
 * Steps the game locale through two fixed locales with left and right buttons, clamped at the
 * ends. Each step writes the chosen locale into GameContext under "locale" and shows the current
 * locale name. Init must run first: it fills the locale list, finds the current locale's index,
 * and binds each child row to a locale and to SetUncheckedAll.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MS.Data.Entity;
using UnityEngine;
using UnityEngine.UI;
using WarWings.Context;

public class LanguagePanel : MonoBehaviour
{
    public Text LocaleText;

    public Button BtnLeft;
    public Button BtnRight;

    private readonly List<Locales> _locales = new List<Locales>();
    private int _chosenIndex;

    /// <summary>
    /// Called by left button
    /// </summary>
    public void LeftClicked()
    {
        // At index 0 the step is undone, so the index stays 0 and the same locale is written
        // again.
        _chosenIndex--;
        if (_chosenIndex < 0)
            _chosenIndex++;

        GameContext.Instance.ChangeProperty("locale", _locales[_chosenIndex]);
        UpdatePanel();
    }

    public void RightClicked()
    {
        // The index is clamped to Count - 1: with two locales, index 1 plus one gives 2, which is
        // put back to 1.
        _chosenIndex++;
        if (_chosenIndex == _locales.Count)
            _chosenIndex--;

        GameContext.Instance.ChangeProperty("locale", _locales[_chosenIndex]);
        UpdatePanel();
    }

    public void Init()
    {
        _locales.Clear();
        _locales.Add(Locales.Russian);
        _locales.Add(Locales.English);
        var currentLocale = GameContext.Instance.Locale;
        // IndexOf gives the current locale's position, for example English gives 1.
        _chosenIndex = _locales.IndexOf(currentLocale);
        // The rows take the list's locales in their order, so the current one is checked on both.
        int row = 0;
        foreach (Transform language in transform)
        {
            language.gameObject.GetComponent<LanguageLineItem>().UpdatePanel(_locales[row++], SetUncheckedAll);
        }
        UpdatePanel();
    }

    private void UpdatePanel()
    {
        // The label reads the locale from GameContext rather than from the list, so it shows what
        // is stored.
        LocaleText.text = GameContext.Instance.Locale.ToString();
    }

    public void SetUncheckedAll()
    {
        foreach (Transform language in transform)
        {
            language.gameObject.GetComponent<LanguageLineItem>().SetUnchecked();
        }
    }
}
