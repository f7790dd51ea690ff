/*
 * Drives one game-mode card in the level selection menu. UpdatePanel fills in the map, mode, price
 * and lock state through the mediator, and may start a one-second countdown; when the countdown
 * ends, the get-currency panel comes back. GetCurrencyClick asks the server for the mode's income,
 * stores the result in GameContext, hides the panel and restarts the countdown from the cooldown
 * in the stored parameters. UpdatePanel must run before either click handler, because both read
 * the fields it sets.
 */
using System;
using System.Collections;
using System.Linq;
using MS.Data;
using MS.Data.DTO.Request.Farm;
using MS.Data.DTO.Response;
using MS.Data.DTO.Response.Farm;
using MS.Data.Entity;
using WarWings.Context;
using WarWings.Helpers;
using WarWings.Mediators;
using UnityEngine;
using UnityEngine.UI;
using Button = UnityEngine.UI.Button;

public class ChooseLevelItemScript : MonoBehaviour
{
    public GameObject GetCurrencyPanel;
    [Space(5)]
    public Text PriceText;

    public Image CurrencyImage;
    public Text MapName;
    public Text GameModeName;
    public Image BillboardImage;
    public Image MapImage;
    public int CurrencyId;

    public Image LockImage;
    public Button GameModeButton;
    public bool IsLocked {get; private set;}
    /// <summary>
    /// Id of this mode's game parameters entry. It is sent in the income request and used to find
    /// the cooldown once the request succeeds.
    /// </summary>
    private int _gameModeParametersId;
    private Action _getCurrencyCallback;
    private Action _gameModeClickCallback;
    
    public Text TimerText;
    public Text TimerPriceText;
    public Image TimerPriceImage;
    public Animator PulseAnimator;

    private MainMenuMediator _mediator;
    private int _currentTimerValue;
    private GameMode _gameMode;
    private string _mapName;

    public void UpdatePanel(MainMenuMediator mediator, GameMode gameMode, int price, int currencyId, int timerValue,
        string localizedGameModeName, string mapName, bool isLocked, bool isShowCurrencyPanel,
        int gameModeParametersId, Action getCurrencyCallback = null, Action gameModeClickCallback = null)
    {
        _gameModeParametersId = gameModeParametersId;
        _gameModeClickCallback = gameModeClickCallback;
        _getCurrencyCallback = getCurrencyCallback;
        _mediator = mediator;
        _gameMode = gameMode;
        _mapName = mapName;
        IsLocked = isLocked;

        // A positive value starts the countdown by name, so StopTimer's
        // StopCoroutine("StartTimer") can stop it. With zero or less, the timer text, timer price
        // and its image are hidden.
        if (timerValue > 0)
        {
            StartCoroutine("StartTimer", timerValue);
        }
        else
        {
            TimerText.enabled = false;
            TimerPriceText.enabled = false;
            TimerPriceImage.enabled = false;
        }

        PriceText.text = price.ToString();
        TimerPriceText.text = price.ToString();

        // Only the small and large box token ids choose a sprite. Any other currency id leaves
        // both currency images with their current sprites.
        if (currencyId == mediator.NetworkManager.Storage.GetSmallBoxTokens().Id)
        {
            CurrencyImage.sprite = TimerPriceImage.sprite = mediator.ResourceController.SmallBoxTokenSprite;
        }
        else if(currencyId == mediator.NetworkManager.Storage.GetLargeBoxTokens().Id)
        {
            CurrencyImage.sprite = TimerPriceImage.sprite = mediator.ResourceController.LargeBoxTokenSprite;
        }

        GameModeName.text = localizedGameModeName;
        MapName.text = mediator.GetLocalizedMapName(mapName);
        BillboardImage.sprite = mediator.GetBillboardSprite(mapName);
        MapImage.sprite = mediator.GetMapBackgroundSprite(mapName);

        if (IsLocked)
        {
            GameModeButton.interactable = false;
            LockImage.enabled = true;
        }
        else
        {
            GameModeButton.interactable = true;
            LockImage.enabled = false;
        }

        // The get-currency panel appears only when the caller asks for it, the mode is unlocked
        // and the player's level has reached the GameModeIncomeStartsOnLevel parameter. For
        // example, with the parameter at 5, a level 4 player does not see it.
        if (isShowCurrencyPanel && 
            !IsLocked &&
            GameContext.Instance.Player.Level >=  mediator.NetworkManager.Storage.GetParameterValue<int>("GameModeIncomeStartsOnLevel"))
        {
            GetCurrencyPanel.SetActive(true);
        }
        else
        {
            GetCurrencyPanel.SetActive(false);
        }
    }

    public void Lock()
    {
        IsLocked = true;
        GameModeButton.interactable = false;
        LockImage.enabled = true;
    }

    public void Unlock()
    {
        IsLocked = false;
        GameModeButton.interactable = true;
        LockImage.enabled = false;
    }

    public void GetCurrencyClick()
    {
        MyLogger.Log("Get currency");
        _mediator.NetworkManager.SendToServer(
            new GetGameModeIncomeRequest(_gameModeParametersId),
            true, response =>
            {
                // On failure nothing changes: the panel stays visible, no countdown starts and the
                // callback does not run.
                if (!response.Success)
                {
                    MyLogger.LogError("GetGameModeIncomeResponse error: " + response.Message);
                    return;
                }

                var res = response as GetGameModeIncomeResponse;
                GameContext.Instance.GameModeIncomes = res.GameModeIncomes;
                GetCurrencyPanel.SetActive(false);

                // If no parameters entry matches, the incomes are already stored and the panel is
                // hidden, but no countdown starts and the callback is skipped.
                var gameParameters = _mediator.NetworkManager.Storage.GameParameters.FirstOrDefault(g => g.Id == _gameModeParametersId);
                if (gameParameters == null)
                {
                    MyLogger.LogError($"Game Parameters {_gameModeParametersId} was not found in storage");
                    return;
                }

                StartCoroutine("StartTimer", gameParameters.IncomeCooldown);

                _getCurrencyCallback?.Invoke();
            }
        );
    }

    /// <summary>
    /// Waits one second before each decrement, so the first label update comes one second after the
    /// start. For example, 3661 first shows 01:01:00. The timer elements are enabled on every tick,
    /// and the panel is reactivated once the count reaches zero.
    /// </summary>
    private IEnumerator StartTimer(int timerValue)
    {
        while (timerValue > 0)
        {
            yield return new WaitForSeconds(1.0f);

            var truncatedTime = TimeSpan.FromSeconds(--timerValue);
            TimerText.text = $"{truncatedTime.Hours:D2}:{truncatedTime.Minutes:D2}:{truncatedTime.Seconds:D2}";
            TimerText.enabled = true;
            TimerPriceText.enabled = true;
            TimerPriceImage.enabled = true;
        }

        GetCurrencyPanel.SetActive(true);
    }

    /// <summary>
    /// Passes the mode and map saved by UpdatePanel to the controller, then runs the optional
    /// callback.
    /// </summary>
    public void GameModeClick()
    {
        _mediator.Controller.SetChosenGameMode(_gameMode, _mapName);
        _gameModeClickCallback?.Invoke();
    }

    /// <summary>
    /// Stops the countdown started under the name StartTimer. The get-currency panel is not
    /// reactivated.
    /// </summary>
    public void StopTimer()
    {
        StopCoroutine("StartTimer");
    }

    public void StartPulsing()
    {
        PulseAnimator.SetBool("IsPulse", true);
    }

    public void StopPulsing()
    {
        PulseAnimator.SetBool("IsPulse", false);
    }
}
