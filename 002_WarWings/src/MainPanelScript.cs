/*
 * Refreshes the main menu on open. In fireteam play a non-leader has the death match button
 * hidden, and three alert markers are switched on or off from the player's wallet and game mode
 * incomes.
 */
using System.Linq;
using MS.Data.Entity;
using MS.Data.Entity.Boxes;
using Wallet = MS.Data.Entity.Wallet;
using UnityEngine;
using WarWings.Context;


public class MainPanelScript : MyPanel
{
    public override void OpenPanel(System.Collections.Generic.List<object> parameters = null)
    {
        gameObject.SetActive(true);

        if (WarWings.Context.GameContext.Instance.IsFireteamPlay())
        {
            // The local player is matched to a fireteam member by Photon user id; no match throws.
            FireteamMember me = GameContext.Instance.Fireteam.FirstOrDefault(m => m.CurrentPhotonUserId == Mediator.NetworkManager.PhotonUserId);
            if (me == null)
            {
                throw new System.Exception("Can not find me in fireteam members");
            }

            if (!me.IsLeader)
            {
                Mediator.DeathMatchButton.gameObject.SetActive(false);
            }
        }
        
        Wallet.CurrencyNew smallBoxCurrency = Mediator.NetworkManager.Storage.GetSmallBoxTokens();
        Wallet.CurrencyNew largeBoxCurrency = Mediator.NetworkManager.Storage.GetLargeBoxTokens();
        // The costs are read as int and cast to uint so they can be compared with wallet
        // quantities.
        uint smallCost = (uint)Mediator.NetworkManager.Storage.GetParameterValue<int>("SmallBoxTokensToOpenBox");
        uint largeCost = (uint)Mediator.NetworkManager.Storage.GetParameterValue<int>("LargeBoxTokensToOpenBox");
        
        // The alert shows only when the token currency exists in the wallet and its available
        // quantity reaches the opening cost; for example, 3 tokens against a cost of 3 shows it.
        if (GameContext.Instance.Player.Wallet.IsCurrencyExists(smallBoxCurrency.Id) &&
            GameContext.Instance.Player.Wallet.GetAvailableQuantity(smallBoxCurrency.Id) >= smallCost
           )
        {
            Mediator.SmallBoxAlert.SetActive(true);
        }
        else
        {
            Mediator.SmallBoxAlert.SetActive(false);
        }


        if (GameContext.Instance.Player.Wallet.IsCurrencyExists(largeBoxCurrency.Id) &&
            GameContext.Instance.Player.Wallet.GetAvailableQuantity(largeBoxCurrency.Id) >= largeCost
           )
        {
            Mediator.LargeBoxAlert.SetActive(true);
        }
        else
        {
            Mediator.LargeBoxAlert.SetActive(false);
        }


        if (GameContext.Instance.GameModeIncomes != null)
        {
            // && binds tighter than ||, so the alert shows if any income has zero seconds
            // remaining, or if the list is empty and the player has reached the start level. With
            // a start level of 5, a level 6 player with no incomes sees it.
            if (GameContext.Instance.GameModeIncomes.Any(i => i.RemainingSeconds == 0) ||
                GameContext.Instance.Player.Level >=
                Mediator.NetworkManager.Storage.GetParameterValue<int>("GameModeIncomeStartsOnLevel") &&
                !GameContext.Instance.GameModeIncomes.Any())
            {
                Mediator.GameModeIncomeAlert.SetActive(true);
            }
            else
            {
                Mediator.GameModeIncomeAlert.SetActive(false);
            }
        }
        else
        {
            Mediator.GameModeIncomeAlert.SetActive(false);
        }
    }
}
