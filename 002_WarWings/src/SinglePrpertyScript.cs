/*
 * Shows one named boolean setting as a localized on or off label and flips it on click. Start
 * finds the "Mediator" object for localization and then subscribes to settings changes. OnDestroy
 * unsubscribes, so Start must have run before the component is destroyed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using WarWings.Context;
using WarWings.Mediators;

public class SinglePrpertyScript : MonoBehaviour
{
    public Text PropertyText;
    public string PropertyName;

    private readonly List<bool> _locales = new List<bool>();

    private MainMenuMediator _mediator;

    /// <summary>
    /// Called by BTN
    /// </summary>
    public void OnClicked()
    {
        // The click flips the stored value: off becomes true and on becomes false.
        if (!GameContext.Instance.IsPropertyOn(PropertyName))
        {
            SetChecked();
        }
        else
        {
            SetUnchecked();
        }

        // The label refreshes right away, because the change event handler ignores every property
        // except "locale".
        UpdatePanel();
    }

    public void Start()
    {
        var mediatorGo = GameObject.Find("Mediator");

        if (mediatorGo == null)
        {
            throw new Exception("Mediator was not found!");
        }


        _mediator = mediatorGo.GetComponent<MainMenuMediator>();

        if (_mediator == null)
        {
            throw new Exception("Mediator component was not found on GO");
        }

        _locales.Add(true);
        _locales.Add(false);

        // The subscription is made only after _mediator is found, since UpdatePanel localizes
        // through it.
        GameContext.Instance.SettingsPropertyChanged.Subscribe(OnPropertyChange);

        UpdatePanel();
    }

    private void OnDestroy()
    {
        GameContext.Instance.SettingsPropertyChanged.Unsubscribe(OnPropertyChange);
    }

    private void OnPropertyChange(string property)
    {
        // Only a language change refreshes the label, because then the on and off words must be
        // translated again.
        if ("locale" != property) return;

        UpdatePanel();
    }

    private void UpdatePanel()
    {
        // An on value shows the "setting_on" key and an off value shows "setting_off", both
        // localized.
        if (true == GameContext.Instance.IsPropertyOn(PropertyName))
        {
            PropertyText.text = _mediator.Localize("setting_on");
        }
        else
        {
            PropertyText.text = _mediator.Localize("setting_off");
        }
    }

    public void SetUnchecked()
    {
        GameContext.Instance.ChangeProperty(PropertyName, false);
    }

    public void SetChecked()
    {
        GameContext.Instance.ChangeProperty(PropertyName, true);
    }
}
