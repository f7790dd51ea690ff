using System;
using System.Collections.Generic;
using System.Linq;
using MS.Data.Entity;
using UnityEngine;
using WarWings.Context;

/// <summary>
/// The level chooser: a tile for each map of the storage, played in the first game parameters of
/// the map's mode. GameContext.GameModeIncomes holds one income for each map, in the same order,
/// and is empty until the first collection, when every income is ready. A mode with schedules is
/// locked while none of them runs. Choosing a tile closes the panel.
/// </summary>
public class ChooseGameModePanelScript : MyPanel
{
    public GameObject LevelItemsCollection;
    public GameObject LevelItemPrefab;

    public override void OpenPanel(List<object> parameters = null)
    {
        gameObject.SetActive(true);

        foreach (Transform child in LevelItemsCollection.transform)
        {
            Destroy(child.gameObject);
        }

        var storage = Mediator.NetworkManager.Storage;
        var incomes = GameContext.Instance.GameModeIncomes;
        var price = storage.GetParameterValue<int>("GameModeIncome");
        var currencyId = storage.GetParameterValue<int>("GameModeIncomeCurrency");
        for (var i = 0; i < storage.Maps.Count; i++)
        {
            var map = storage.Maps[i];
            var gameParameters = storage.GameParameters.First(p => p.Mode == map.Mode);
            // The seconds left as of the last answer that carried the incomes.
            var timerValue = incomes != null && i < incomes.Count ? incomes[i].RemainingSeconds : 0;
            var isLocked = gameParameters.Schedules.Any() &&
                           !gameParameters.Schedules.Any(s => s.StartDateUtc.ToLocalTime() <= DateTime.Now && s.EndDateUtc.ToLocalTime() > DateTime.Now);

            var item = Instantiate(LevelItemPrefab);
            item.transform.SetParent(LevelItemsCollection.transform, false);
            item.GetComponent<ChooseLevelItemScript>().UpdatePanel(Mediator, map.Mode, price, currencyId, timerValue,
                Mediator.Localize(map.Mode == GameMode.DeathMatch ? "deathmatch" : "team_deathmatch"), map.Name, isLocked,
                timerValue == 0, gameParameters.Id, gameModeClickCallback: ClosePanel);
        }
    }
}
