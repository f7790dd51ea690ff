// Part of the stand-in for the game's server: makes a new player from the game data set.
using System;
using System.Collections.Generic;
using System.Linq;
using MS.Data;
using MS.Data.Entity;
using MS.Data.Entity.Boxes;
using MS.Data.Entity.DailyGoals;
using MS.Data.Entity.Farm;
using MS.Data.Entity.Upgrades;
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

        /// <summary>
        /// The preset player: every tutorial step passed, at the level where game-mode income and
        /// rate-us begin, with the SC and HC of the levels up to it; a third plane, the first of
        /// level 1 that he hasn't, and the first plane holding the cards its next evolution asks;
        /// as many free upgrade cards of the data set's first card as a fusion takes; and the HC
        /// and large box tokens for PresetBoxes large boxes each.
        /// </summary>
        public PlayerRecord CreatePreset(int id, string guestId)
        {
            const int PresetBoxes = 3;
            MsStorage storage = Data.Storage;
            PlayerRecord record = Create(id, guestId);
            Player player = record.Player;
            player.TutorialStatus = (TutorialStep)uint.MaxValue;
            player.Level = (byte)Math.Max(storage.GetParameterValue<int>(ParameterNames.GameModeIncomeStartsOnLevel), storage.GetParameterValue<int>(ParameterNames.LevelToShowRateUs));
            List<PlayerLevel> levels = storage.PlayerLevels.Where(l => l.Level <= player.Level).ToList();
            player.Experience = levels.Max(l => l.Experience);

            Plane third = storage.Planes.First(p => p.PlaneLevel == 1 && player.Planes.All(o => o.ModelId != p.ModelId));
            PlayerPlane plane = storage.AssemblePlayerPlane(id, third.Id, true);
            plane.Id = id * 100 + player.Planes.Count + 1;
            player.Planes.Add(plane);
            PlayerPlane first = player.Planes[0];
            first.CardsCollected = storage.GetNextEvolution(first.ModelId, first.PlaneLevel).EvolveCards;

            for (int i = 1; i <= storage.GetParameterValue<int>(ParameterNames.CommonCardsCountToFuse); i++)
                player.UpgradeCards.Add(new PlayerUpgradeCard { Id = i, UpgradeCardId = storage.UpgradeCards[0].Id });

            ShopItem largeBox = storage.ShopItems.First(i => i.ItemType == ShopItemType.Box && i.ItemId == (int)BoxType.Large);
            player.SC += levels.Sum(l => l.Money);
            player.HC += levels.Sum(l => l.Gold) + PresetBoxes * (int)largeBox.Price;
            player.Wallet.Items.First(i => i.CurrencyId == storage.GetSC().Id).Quantity = (uint)player.SC;
            player.Wallet.Items.First(i => i.CurrencyId == storage.GetHC().Id).Quantity = (uint)player.HC;
            player.Wallet.Items.First(i => i.CurrencyId == storage.GetLargeBoxTokens().Id).Quantity =
                (uint)(PresetBoxes * storage.GetParameterValue<int>(ParameterNames.LargeBoxTokensToOpenBox));
            storage.SetPlayerStaticData(player);
            return record;
        }
    }
}
