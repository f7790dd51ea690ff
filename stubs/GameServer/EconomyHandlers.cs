// Part of the stand-in for the game's server: boxes, the shop, daily goals and the levels their experience brings.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using MS.Data;
using MS.Data.DTO.Request;
using MS.Data.DTO.Request.Ad;
using MS.Data.DTO.Request.Events;
using MS.Data.DTO.Response;
using MS.Data.DTO.Response.Ad;
using MS.Data.DTO.Response.PlayerUpdate;
using MS.Data.Entity;
using MS.Data.Entity.Boxes;
using MS.Data.Entity.DailyGoals;
using MS.Data.Entity.Stats;
using MS.Data.Entity.Upgrades;
using MS.Data.Entity.Wallet;

namespace GameServer
{
    /// <summary>
    /// Opening a box draws its items, which the claim adds to the player; the shop sells for HC or
    /// SC and refuses real money, as no store receipt can be checked here; a done daily goal gives
    /// its gift and experience, and each level the experience reaches gives its rewards. Each
    /// answer carries the whole player. What the player can't pay or hasn't earned fails the
    /// request and changes nothing.
    /// </summary>
    public class EconomyHandlers
    {
        private readonly Server Server;

        /// <summary>
        /// Each player's box opening not claimed yet, by player id, and whether its claim takes the
        /// box's tokens (a bought box is paid already).
        /// </summary>
        private readonly ConcurrentDictionary<int, (BoxType Type, BoxOpenResult Result, bool ForTokens)> Opens =
            new ConcurrentDictionary<int, (BoxType, BoxOpenResult, bool)>();

        public EconomyHandlers(Server server)
        {
            Server = server;
        }

        private MsStorage Storage => Server.Data.Storage;

        public void Add()
        {
            HandlerTable<string, PlayerRecord> routes = Server.Http.Routes;
            routes.Add<OpenBoxInNewWayRequest>(BackEndEndpoints.OpenBoxInNewWay, OpenBox);
            routes.Add<ClaimBoxItemsRequest>(BackEndEndpoints.ClaimBoxItems, ClaimBoxItems);
            routes.Add<BuyRequest>(BackEndEndpoints.Buy, Buy);
            routes.Add<ClaimDailyGoalGiftRequest>(BackEndEndpoints.ClaimDailyGoalGift, ClaimDailyGoalGift);
            routes.Add<WatchAdForDailyGoalsRequest>(BackEndEndpoints.WatchAdForDailyGoals, WatchAdForDailyGoals);
        }

        /// <summary>
        /// A new opening needs the box's tokens, which the claim takes; the tutorial box is free
        /// until the box panel tutorial is done. With a BoxOpenId it re-rolls that opening, after
        /// an ad. Either way the items are drawn anew, under a new open id.
        /// </summary>
        private MsOperationResponse OpenBox(OpenBoxInNewWayRequest request, PlayerRecord record)
        {
            Player player = record.Player;
            bool forTokens = request.Type != BoxType.FirstTutorialBox;
            if (string.IsNullOrEmpty(request.BoxOpenId))
            {
                if (!forTokens && player.IsTutorialStepCompleted(TutorialStep.BoxOpen))
                    throw new InvalidOperationException("The tutorial box is opened already");
                if (!forTokens)
                    player.TutorialStatus |= TutorialHandlers.TutorialBoxOpened;
                if (forTokens)
                {
                    var (tokens, count) = BoxPrice(request.Type);
                    if (player.Wallet.GetAvailableQuantity(tokens.Id) < count)
                        throw new InvalidOperationException($"Not enough {tokens.Type}: {player.Wallet.GetAvailableQuantity(tokens.Id)} of {count}");
                }
            }
            else
            {
                if (!Opens.TryGetValue(player.Id, out var open) || open.Result.OpenId != request.BoxOpenId || open.Type != request.Type)
                    throw new InvalidOperationException($"No {request.Type} box opening {request.BoxOpenId}");
                WatchAd(player, AdWatchType.BoxReroll);
                forTokens = open.ForTokens;
            }

            BoxOpenResult result = Open(player, request.Type, forTokens);
            return new OpenBoxInNewWayResponse(request, SerializationRules.AllInfo, player) { Success = true, Items = result.Items, OpenId = result.OpenId };
        }

        /// <summary>
        /// The items of the player's opening with that id, and its tokens.
        /// </summary>
        private MsOperationResponse ClaimBoxItems(ClaimBoxItemsRequest request, PlayerRecord record)
        {
            Player player = record.Player;
            if (!Opens.TryGetValue(player.Id, out var open) || open.Result.OpenId != request.OpenId)
                throw new InvalidOperationException($"No box opening {request.OpenId}");
            if (open.ForTokens)
            {
                var (tokens, count) = BoxPrice(open.Type);
                AddCurrency(player, tokens, -count);
            }

            Opens.TryRemove(player.Id, out _);
            foreach (BoxItem item in open.Result.Items)
                Grant(player, item.ItemType, item.ItemId, item.DefinedQuantity);
            if (open.Type == BoxType.FirstTutorialBox)
                player.TutorialStatus |= TutorialHandlers.TutorialBoxClaimed;
            return new ClaimBoxItemsResponse(request, SerializationRules.AllInfo, player) { Success = true };
        }

        /// <summary>
        /// One of an item sold for HC or SC, at its price (the client always asks for one). A box is
        /// opened for the client to claim, and its items come back in BoxOpenResult. Real money is
        /// refused.
        /// </summary>
        private MsOperationResponse Buy(BuyRequest request, PlayerRecord record)
        {
            Player player = record.Player;
            ShopItem item = Storage.ShopItems.FirstOrDefault(i => i.Id == request.shopItemId)
                ?? throw new InvalidOperationException($"No shop item {request.shopItemId}");
            if (item.Currency == Currency.Real)
                throw new InvalidOperationException($"Shop item {item.Id} is sold for real money, and no store receipt can be checked");

            AddCurrency(player, item.Currency == Currency.HC ? Storage.GetHC() : Storage.GetSC(), -(int)item.Price);
            BuyResponse response = new BuyResponse(request, SerializationRules.AllInfo, player) { Success = true };
            if (item.ItemType == ShopItemType.Box)
                response.BoxOpenResult = Open(player, (BoxType)item.ItemId, false);
            else
                Grant(player, item.ItemType, item.ItemId, item.ItemQuantity);
            return response;
        }

        /// <summary>
        /// A done goal not claimed yet gives GiftForGoal.Quantity times its gift (SC also times the
        /// player's level and ScLevelKoeff, as the goals list shows it) and its experience.
        /// </summary>
        private MsOperationResponse ClaimDailyGoalGift(ClaimDailyGoalGiftRequest request, PlayerRecord record)
        {
            Player player = record.Player;
            GoalForPlayer goal = record.DailyGoals.FirstOrDefault(g => g.Id == request.GoalForPlayerId)
                ?? throw new InvalidOperationException($"No daily goal {request.GoalForPlayerId}");
            if (goal.CurrentGoalValue < goal.DailyGoal.GoalValue)
                throw new InvalidOperationException($"Daily goal {goal.Id} is at {goal.CurrentGoalValue} of {goal.DailyGoal.GoalValue}");
            if (goal.Completed)
                throw new InvalidOperationException($"Daily goal {goal.Id} is claimed already");

            Gift gift = goal.GiftForGoal.Gift;
            int quantity = goal.GiftForGoal.Quantity * gift.Quantity;
            if (gift.Type == ShopItemType.SC)
                quantity = (int)(quantity * player.Level * Storage.GetParameterValue<float>(ParameterNames.ScLevelKoeff));
            Grant(player, gift.Type, gift.GiftId, quantity);
            goal.Completed = true;
            player.TutorialStatus |= TutorialHandlers.GoalClaimed;
            AddExperience(player, goal.DailyGoal.Experience);
            return new ClaimDailyGoalGiftResponse(request, SerializationRules.AllInfo, player) { Success = true };
        }

        /// <summary>
        /// After an ad: DailyGoalsCount goals of the data set, those the player hasn't got first,
        /// each from zero.
        /// </summary>
        private MsOperationResponse WatchAdForDailyGoals(WatchAdForDailyGoalsRequest request, PlayerRecord record)
        {
            WatchAd(record.Player, AdWatchType.RefreshDailyGoalWatch);
            record.DailyGoals = Server.Data.Goals.OrderBy(g => record.DailyGoals.Any(d => d.Id == g.Id))
                .Take(Storage.GetParameterValue<int>(ParameterNames.DailyGoalsCount))
                .Select(g => new GoalForPlayer { Id = g.Id, DailyGoal = g.DailyGoal, GiftForGoal = g.GiftForGoal }).ToList();
            return new WatchAdForDailyGoalsResponse(request, SerializationRules.AllInfo, record.Player) { Success = true, DailyGoals = record.DailyGoals };
        }

        /// <summary>
        /// The box's token currency and the "&lt;Small|Large&gt;BoxTokensToOpenBox" count.
        /// </summary>
        private (CurrencyNew Tokens, int Count) BoxPrice(BoxType type)
        {
            switch (type)
            {
                case BoxType.Small:
                    return (Storage.GetSmallBoxTokens(), Storage.GetParameterValue<int>(ParameterNames.SmallBoxTokensToOpenBox));
                case BoxType.Large:
                    return (Storage.GetLargeBoxTokens(), Storage.GetParameterValue<int>(ParameterNames.LargeBoxTokensToOpenBox));
                default:
                    throw new InvalidOperationException($"Box {type} is not opened with tokens");
            }
        }

        private BoxOpenResult Open(Player player, BoxType type, bool forTokens)
        {
            BoxOpenResult result = new BoxOpenResult { Items = Draw(type), OpenId = Guid.NewGuid().ToString("N") };
            Opens[player.Id] = (type, result, forTokens);
            return result;
        }

        /// <summary>
        /// All the box's items but one, picked and ordered at random; a box of one item gives it.
        /// </summary>
        private List<BoxItem> Draw(BoxType type)
        {
            if (!Server.Data.BoxItems.TryGetValue(type, out List<BoxItem> items))
                throw new InvalidOperationException($"Box {type} has no items");
            return items.OrderBy(i => Random.Shared.Next()).Take(Math.Max(1, items.Count - 1)).ToList();
        }

        /// <summary>
        /// Currencies to the wallet; plane cards (ItemId = ModelId) to the player's plane of that
        /// model, or to a new locked one, which unlocks when they reach its EvolveCards; upgrade
        /// cards (ItemId = card id) as free cards; consumables (ItemId = ConsumableType); a box
        /// (ItemId = BoxType) as the items drawn from it.
        /// </summary>
        private void Grant(Player player, ShopItemType type, int itemId, int quantity)
        {
            switch (type)
            {
                case ShopItemType.HC:
                    AddCurrency(player, Storage.GetHC(), quantity);
                    break;
                case ShopItemType.SC:
                    AddCurrency(player, Storage.GetSC(), quantity);
                    break;
                case ShopItemType.PlaneCard:
                    AddPlaneCards(player, itemId, quantity);
                    break;
                case ShopItemType.UpgradeCard:
                    for (int i = 0; i < quantity; i++)
                        player.UpgradeCards.Add(new PlayerUpgradeCard { Id = player.UpgradeCards.Select(c => c.Id).DefaultIfEmpty().Max() + 1, UpgradeCardId = itemId });
                    break;
                case ShopItemType.Consumable:
                    player.Consumables.AddQuantity((ConsumableType)itemId, (ushort)quantity);
                    break;
                case ShopItemType.Box:
                    for (int i = 0; i < quantity; i++)
                        foreach (BoxItem item in Draw((BoxType)itemId))
                            Grant(player, item.ItemType, item.ItemId, item.DefinedQuantity);
                    break;
                default:
                    throw new InvalidOperationException($"{type} can't be given");
            }
        }

        /// <summary>
        /// A new plane's id follows the player's last, as PlayerFactory numbers them. Unlocking
        /// takes the cards, as evolving does.
        /// </summary>
        private void AddPlaneCards(Player player, int modelId, int cards)
        {
            PlayerPlane plane = player.Planes.FirstOrDefault(p => p.ModelId == modelId);
            if (plane == null)
            {
                plane = Storage.AssemblePlayerPlane(player.Id, Storage.GetEvolution(modelId, 1).Id);
                plane.Id = player.Planes.Max(p => p.Id) + 1;
                player.Planes.Add(plane);
            }

            plane.CardsCollected += (ushort)cards;
            if (!plane.Unlocked && plane.CardsCollected >= plane.Plane.EvolveCards)
            {
                plane.CardsCollected -= (ushort)plane.Plane.EvolveCards;
                plane.Unlocked = true;
            }
        }

        /// <summary>
        /// Adds to the wallet's item of the currency (a negative amount takes), and to HC or SC,
        /// which the client shows beside it. A balance that would fall below zero refuses.
        /// </summary>
        internal void AddCurrency(Player player, CurrencyNew currency, int amount)
        {
            long balance = player.Wallet.GetAvailableQuantity(currency.Id) + (long)amount;
            if (balance < 0)
                throw new InvalidOperationException($"Not enough {currency.Type}: {player.Wallet.GetAvailableQuantity(currency.Id)} of {-amount}");
            WalletItem item = player.Wallet.Items.FirstOrDefault(i => i.CurrencyId == currency.Id);
            if (item == null)
                player.Wallet.Items.Add(item = new WalletItem { CurrencyId = currency.Id, Currency = currency });
            item.Quantity = (uint)balance;
            if (currency.Type == CurrencyType.HC)
                player.HC += amount;
            else if (currency.Type == CurrencyType.SC)
                player.SC += amount;
        }

        /// <summary>
        /// Counts an ad watch of the kind. The counters start at 1, so a maximum of N allows N - 1
        /// watches a day.
        /// </summary>
        internal void WatchAd(Player player, AdWatchType type)
        {
            byte watches = player.Ad.GetWatches(type);
            if (watches >= Storage.GetParameterValue<int>(PlayerAd.GetMaxWatchParameterName(type)))
                throw new InvalidOperationException($"No {type} ad watches left today");
            player.Ad.SetWatches(type, (byte)(watches + 1));
        }

        /// <summary>
        /// Each level whose Experience the total reaches is taken, with its Money (SC) and Gold
        /// (HC), and the player's game is sent it as an analytics event to pass on.
        /// </summary>
        internal void AddExperience(Player player, int experience)
        {
            player.Experience += experience;
            foreach (PlayerLevel level in Storage.PlayerLevels.Where(l => l.Level > player.Level && l.Experience <= player.Experience).OrderBy(l => l.Level).ToList())
            {
                Server.Push(player.Id.ToString(), new StatEvent { Stat = Stat.GetProgressionLevelUpEvent(player, level.Level) });
                player.Level = level.Level;
                AddCurrency(player, Storage.GetSC(), level.Money);
                AddCurrency(player, Storage.GetHC(), level.Gold);
            }
        }
    }
}
