/*
 * Shows card progress toward a plane's next evolution and runs a two-tap evolve button. The full
 * UpdatePanel reads the max plane level from storage and looks up the next evolution. It fills the
 * text and progress bar and wires CurrencyButton to OnEvolveClick, which is interactable only once
 * enough cards are collected. The first tap calls an optional delegate and switches the button to
 * a confirm prompt. The second tap checks funds and sends an EvolveRequest whose reply arrives in
 * EvolveCompleted. On success the plane is refreshed and the level-up panel opens; on failure the
 * button returns to its first-tap text.
 */
using WarWings.Mediators;
using System;
using System.Collections.Generic;
using MS.Data.DTO.Request;
using MS.Data.DTO.Response;
using MS.Data.Entity;
using UnityEngine;
using UnityEngine.UI;

public class CardsPanelWithEvolveScript : MonoBehaviour
{
    public Text CardsText;
    
    public CurrencyButton CurrencyButton;

    public GameObject bar;
    public GameObject barContent;

    public Image Icon;
    public Color NotReadyColor;
    public Color ReadyColor;

    public Image Arrow;

    private MainMenuMediator _mediator;

    private PlayerPlane _plane;
    private MS.Data.Entity.Plane _nextPlane;

    private Action _evolveFirstTappedDelegate;
    private bool _isFirstTapMade;


    /// <summary>
    /// Short form that updates only the text and bar. It leaves the button and the stored plane
    /// state untouched.
    /// </summary>
    public void UpdatePanel(MediatorBase mediator, int currentValue, int maxValue)
    {
        CardsText.text = mediator.Localize("cards").Replace("{0}", currentValue.ToString())
            .Replace("{1}", maxValue.ToString());

        UpdateBarPosition(currentValue, maxValue);
    }

    public void UpdatePanel(MainMenuMediator mediator, PlayerPlane plane, string currencySymbol = "", Action evolveFirstTappedDelegate = null)
    {
        _mediator = mediator;
        _plane = plane;
        _evolveFirstTappedDelegate = evolveFirstTappedDelegate;
        // Every refresh restarts the confirmation, so a pending first tap is discarded.
        _isFirstTapMade = false;


        // At max level the else branch shows the maxed text and disables the button without
        // looking up a next evolution. In that case _nextPlane keeps whatever it held before.
        if (plane.PlaneLevel < mediator.NetworkManager.Storage.GetParameterValue<int>("MaxPlaneLevel"))
        {
            _nextPlane = mediator.NetworkManager.Storage.GetNextEvolution(plane.ModelId, plane.PlaneLevel);
            // A locked plane measures its progress against its own EvolveCards. The interactable
            // check further down always compares with the next evolution's count.
            if (plane.Unlocked)
            {
                CardsText.text = mediator.Localize("cards")
                    .Replace("{0}", plane.CardsCollected.ToString())
                    .Replace("{1}", _nextPlane.EvolveCards.ToString());
                UpdateBarPosition(plane.CardsCollected, _nextPlane.EvolveCards);

            }
            else
            {
                CardsText.text = mediator.Localize("cards_to_unlock")
                    .Replace("{0}", plane.CardsCollected.ToString())
                    .Replace("{1}", plane.Plane.EvolveCards.ToString());
                UpdateBarPosition(plane.CardsCollected, plane.Plane.EvolveCards);

            }
            var buttonText = string.Format("{0} {1}", mediator.Localize("evolve_to_level"), _nextPlane.PlaneLevel);

            CurrencyButton.UpdatePanel(mediator, _nextPlane.EvolveCurrency, _nextPlane.EvolvePrice, currencySymbol, OnEvolveClick, buttonText);

            if (plane.CardsCollected >= _nextPlane.EvolveCards)
            {
                CurrencyButton.SetInteractable(true);
            }
            else
            {
                CurrencyButton.SetInteractable(false);
            }

        }
        else
        {
            CardsText.text = mediator.Localize("cards_maxed").Replace("{0}", plane.CardsCollected.ToString());
            CurrencyButton.SetInteractable(false);
        }
    }

    /// <summary>
    /// Reads _mediator and _nextPlane, so the full UpdatePanel must have run first.
    /// </summary>
    public void ResetFirstEvolveClick()
    {
        _isFirstTapMade = false;
        CurrencyButton.SetButtonText(string.Format("{0} {1}", _mediator.Localize("evolve_to_level"), _nextPlane.PlaneLevel));
    }
    private void OnEvolveClick()
    {
        // Null here means the full UpdatePanel never stored a next evolution.
        if (_nextPlane == null)
        {
            WarWings.Helpers.MyLogger.LogError("Next plane is null");
            return;
        }

        // Second tap: send the request if funds suffice, otherwise IsEnoughMoneyOpenIap opens the
        // purchase panel on the price's currency. Either way, the next tap counts as a first tap
        // again.
        if (_isFirstTapMade)
        {
            if (_mediator.Controller.IsEnoughMoneyOpenIap(_nextPlane.EvolveCurrency, _nextPlane.EvolvePrice))
            {
                _mediator.NetworkManager.SendToServer(new EvolveRequest(_plane.Id), true, EvolveCompleted);
            }
            _isFirstTapMade = false;
        }
        else
        {
            _isFirstTapMade = true;

            if(_evolveFirstTappedDelegate != null)
            {
                _evolveFirstTappedDelegate();
            }

            CurrencyButton.SetButtonText(_mediator.Localize("tap_to_confirm"));
        }
    }

    /// <summary>
    /// Server callback for the EvolveRequest sent by a confirmed second tap.
    /// </summary>
    private void EvolveCompleted(MsOperationResponse response)
    {
        if (!response.Success)
        {
            WarWings.Helpers.MyLogger.LogError("Evolve failed :" + response.Message);
            ResetFirstEvolveClick();
            return;
        }

        _mediator.Controller.RefreshPlane();
        // The plane id is the level-up panel's only argument.
        _mediator.PanelController.OpenPanel(MyPanelType.LevelUpPanel, new List<object> { _plane.Id });
    }
    
    /// <summary>
    /// Обновление состояния бара
    /// </summary>
    private void UpdateBarPosition(int currentValue, int maxValue)
    {
        // Процент того, сколько собрано карточек из требуемых для апгрейда
        var progress = (float)currentValue / maxValue;

        // For example, 3 of 10 cards gives a fill of 0.3. 12 of 10 gives 1.2, which
        // Image.fillAmount clamps to 1.
        barContent.GetComponent<Image>().fillAmount = progress;

        // Достаточно карточек для новых апгрейдов
        if (currentValue >= maxValue)
        {
            // At readiness the colors swap: the text takes NotReadyColor and the bar takes
            // ReadyColor, and the branch below reverses them.
            CardsText.color = NotReadyColor;
            barContent.GetComponent<Image>().color = ReadyColor;
            if (Arrow != null)
            {
                Arrow.enabled = true;
            }
        }
        else
        {
            CardsText.color = ReadyColor;
            barContent.GetComponent<Image>().color = NotReadyColor;
            if (Arrow != null)
            {
                Arrow.enabled = false;
            }
        }
    }
}
