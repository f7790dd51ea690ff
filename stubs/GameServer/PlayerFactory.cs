// Part of the stand-in for the game's server: makes a new player from the game data set.
using System.Collections.Generic;
using System.Linq;
using MS.Data;
using MS.Data.Entity;
using MS.Data.Entity.DailyGoals;
using MS.Data.Entity.Farm;
using MS.Data.Entity.Wallet;

namespace GameServer
{
    /// <summary>
    /// A new player starts at level 1 with the planes, currencies, small box tokens and rating the
    /// Default* parameters name, the first DailyGoalsCount goals, and no game mode income yet.
    /// </summary>
    public class PlayerFactory
    {
        private readonly GameData Data;

        public PlayerFactory(GameData data)
        {
            Data = data;
        }

        public PlayerRecord Create(int id, string guestId)
        {
            MsStorage storage = Data.Storage;
            int hc = storage.GetParameterValue<int>(ParameterNames.DefaultHc);
            int sc = storage.GetParameterValue<int>(ParameterNames.DefaultSc);
            Player player = new Player
            {
                Id = id,
                NickName = $"Pilot{id}",
                GuestId = guestId,
                Level = 1,
                Rating = storage.GetParameterValue<int>(ParameterNames.DefaultRating),
                HC = hc,
                SC = sc,
                Wallet = new PlayerWallet(),
                DailySmallBoxTokensRemaining = storage.GetParameterValue<int>(ParameterNames.SmallBoxTokensDailyLimit),
                Consumables = new PlayerConsumables { Id = id, PlayerId = id },
                Ad = new PlayerAd { Id = id, PlayerId = id }
            };
            player.Wallet.Items.Add(new WalletItem { CurrencyId = storage.GetHC().Id, Quantity = (uint)hc });
            player.Wallet.Items.Add(new WalletItem { CurrencyId = storage.GetSC().Id, Quantity = (uint)sc });
            player.Wallet.Items.Add(new WalletItem { CurrencyId = storage.GetSmallBoxTokens().Id, Quantity = (uint)storage.GetParameterValue<int>(ParameterNames.DefaultSmallTokens) });
            player.Wallet.Items.Add(new WalletItem { CurrencyId = storage.GetLargeBoxTokens().Id });

            // DefaultPlanes is a comma-separated list of plane ids. Player plane ids are the
            // player id times 100 plus the place in the list, so they are unique across players.
            string[] planeIds = storage.GetParameterValue<string>(ParameterNames.DefaultPlanes).Split(',');
            for (int i = 0; i < planeIds.Length; i++)
            {
                PlayerPlane plane = storage.AssemblePlayerPlane(id, int.Parse(planeIds[i]), true);
                plane.Id = id * 100 + i + 1;
                player.Planes.Add(plane);
            }

            storage.SetPlayerStaticData(player);
            return new PlayerRecord
            {
                Player = player,
                DailyGoals = Data.Goals.Take(storage.GetParameterValue<int>(ParameterNames.DailyGoalsCount))
                    .Select(g => new GoalForPlayer { Id = g.Id, DailyGoal = g.DailyGoal, GiftForGoal = g.GiftForGoal }).ToList(),
                GameModeIncomes = new List<GameModeIncome>()
            };
        }
    }
}
