// Part of the stand-in for the game's server: the hangar requests about the player's planes and upgrade cards.
using System;
using System.Collections.Generic;
using System.Linq;
using MS.Data;
using MS.Data.DTO.Request;
using MS.Data.DTO.Request.Ad;
using MS.Data.DTO.Request.Upgrades;
using MS.Data.DTO.Response;
using MS.Data.DTO.Response.Ad;
using MS.Data.DTO.Response.PlayerUpdate;
using MS.Data.DTO.Response.PlayerUpdate.Upgrades;
using MS.Data.Entity;
using MS.Data.Entity.Upgrades;

namespace GameServer
{
    /// <summary>
    /// Repair, evolve, fit and remove cards, fuse cards. Prices come from the data set, and each
    /// answer carries the parts of the player the request changed. A plane or card the player
    /// doesn't have, or a price it can't pay, fails the request and changes nothing. A plane
    /// destroyed in a match is under repair from then for its plane's RepairSeconds (the
    /// backend's DestroyedPlanes), unless repaired sooner here.
    /// </summary>
    public class PlaneHandlers
    {
        private readonly Server Server;
        private readonly EconomyHandlers Economy;

        public PlaneHandlers(Server server)
        {
            Server = server;
            Economy = new EconomyHandlers(server);
        }

        private MsStorage Storage => Server.Data.Storage;

        public void Add()
        {
            HandlerTable<string, PlayerRecord> routes = Server.Http.Routes;
            routes.Add<InstantRepairRequest>(BackEndEndpoints.InstantRepair, InstantRepair);
            routes.Add<WatchAdForRepairRequest>(BackEndEndpoints.WatchAdForRepair, WatchAdForRepair);
            routes.Add<EvolveRequest>(BackEndEndpoints.Evolve, Evolve);
            routes.Add<InstallUpgradeCardRequest>(BackEndEndpoints.InstallUpgradeCard, InstallUpgradeCard);
            routes.Add<RemoveUpgradeCardRequest>(BackEndEndpoints.RemoveUpgradeCard, RemoveUpgradeCard);
            routes.Add<FuseUpgradeCardRequest>(BackEndEndpoints.FuseUpgradeCard, FuseUpgradeCard);
        }

        /// <summary>
        /// The plane's repair price prorated to the time left.
        /// </summary>
        private MsOperationResponse InstantRepair(InstantRepairRequest request, PlayerRecord record)
        {
            PlayerPlane plane = PlaneUnderRepair(record.Player, request.PlayerPlaneId);
            Pay(record.Player, plane.Plane.RepairCurrency, plane.CalcRepairRemainingPrice(plane.GetRepairRemainingTime()));
            EndRepair(plane);
            return new InstantRepairResponse(request, SerializationRules.BalanceInfo | SerializationRules.PlanesInfo, record.Player) { Success = true };
        }

        /// <summary>
        /// Free while the watch counter, which starts at 1, is below MaxRepairAdWatchesPerDay.
        /// </summary>
        private MsOperationResponse WatchAdForRepair(WatchAdForRepairRequest request, PlayerRecord record)
        {
            PlayerPlane plane = PlaneUnderRepair(record.Player, request.PlayerPlaneId);
            Economy.WatchAd(record.Player, AdWatchType.RepairWatch);
            EndRepair(plane);
            return new WatchAdForRepairResponse(request, SerializationRules.PlanesInfo | SerializationRules.AdInfo, record.Player) { Success = true };
        }

        /// <summary>
        /// The next level of the model takes its EvolveCards from the plane's cards and its
        /// EvolvePrice.
        /// </summary>
        private MsOperationResponse Evolve(EvolveRequest request, PlayerRecord record)
        {
            PlayerPlane plane = OwnPlane(record.Player, request.PlayerPlaneId);
            if (!plane.Unlocked)
                throw new InvalidOperationException($"Plane {plane.Id} is locked");
            Plane next = Storage.GetNextEvolution(plane.ModelId, plane.PlaneLevel);
            if (plane.CardsCollected < next.EvolveCards)
                throw new InvalidOperationException($"Plane {plane.Id} has {plane.CardsCollected} of {next.EvolveCards} cards");
            Pay(record.Player, next.EvolveCurrency, next.EvolvePrice);
            plane.CardsCollected -= (ushort)next.EvolveCards;
            plane.PlaneId = next.Id;
            plane.Plane = next;
            return new EvolveResponse(request, SerializationRules.BalanceInfo | SerializationRules.PlanesInfo, record.Player) { Success = true };
        }

        /// <summary>
        /// A free card into a free slot of the plane's own count, at the slot's install price.
        /// </summary>
        private MsOperationResponse InstallUpgradeCard(InstallUpgradeCardRequest request, PlayerRecord record)
        {
            Player player = record.Player;
            PlayerUpgradeCard card = OwnCard(player, request.PlayerCardId);
            PlayerPlane plane = OwnPlane(player, request.PlayerPlaneId);
            if (card.PlayerPlaneId != 0)
                throw new InvalidOperationException($"Card {card.Id} is fitted to plane {card.PlayerPlaneId}");
            if (request.Slot < 1 || request.Slot > plane.Plane.UpgradeSlots || player.UpgradeCards.Any(c => c.PlayerPlaneId == plane.Id && c.Slot == request.Slot))
                throw new InvalidOperationException($"Slot {request.Slot} of plane {plane.Id} is not free");
            Price price = Storage.GetInstallCardPrice(player.Level, plane.PlaneId, request.Slot);
            Pay(player, price.Currency, (int)price.Value);
            card.PlayerPlaneId = plane.Id;
            card.Slot = request.Slot;
            return new InstallUpgradeCardResponse(request, SerializationRules.BalanceInfo | SerializationRules.UpgradeCardInfo, player) { Success = true };
        }

        /// <summary>
        /// A fitted card back to the free cards, at its slot's remove price.
        /// </summary>
        private MsOperationResponse RemoveUpgradeCard(RemoveUpgradeCardRequest request, PlayerRecord record)
        {
            Player player = record.Player;
            PlayerUpgradeCard card = OwnCard(player, request.PlayerCardId);
            if (card.PlayerPlaneId == 0)
                throw new InvalidOperationException($"Card {card.Id} is not fitted");
            Price price = Storage.GetRemoveCardPrice(player.Level, OwnPlane(player, card.PlayerPlaneId).PlaneId, card.Slot);
            Pay(player, price.Currency, (int)price.Value);
            card.PlayerPlaneId = 0;
            card.Slot = 0;
            return new RemoveUpgradeCardResponse(request, SerializationRules.BalanceInfo | SerializationRules.UpgradeCardInfo, player) { Success = true };
        }

        /// <summary>
        /// CommonCardsCountToFuse free cards of one rarity, common or uncommon, become one card of
        /// the next rarity picked at random from the data set, at that rarity's fuse price.
        /// </summary>
        private MsOperationResponse FuseUpgradeCard(FuseUpgradeCardRequest request, PlayerRecord record)
        {
            Player player = record.Player;
            List<PlayerUpgradeCard> cards = request.PlayerCardIds.Distinct().Select(id => OwnCard(player, id)).ToList();
            if (cards.Count != Storage.GetParameterValue<int>(ParameterNames.CommonCardsCountToFuse) || cards.Any(c => c.PlayerPlaneId != 0))
                throw new InvalidOperationException($"Fusing takes {Storage.GetParameterValue<int>(ParameterNames.CommonCardsCountToFuse)} free cards");
            List<Rarity> rarities = cards.Select(c => Storage.UpgradeCards.First(u => u.Id == c.UpgradeCardId).Rarity).Distinct().ToList();
            Rarity rarity = rarities[0];
            if (rarities.Count > 1 || (rarity != Rarity.Common && rarity != Rarity.Uncommon))
                throw new InvalidOperationException("Only common or uncommon cards of one rarity can be fused");
            // The parameters are named after the rarity, as the client reads them.
            Pay(player, (Currency)Storage.GetParameterValue<int>($"{rarity}CardFuseCurrency"), Storage.GetParameterValue<int>($"{rarity}CardFusePrice"));

            List<UpgradeCard> next = Storage.UpgradeCards.Where(c => c.Rarity == rarity + 1).ToList();
            PlayerUpgradeCard fused = new PlayerUpgradeCard { Id = player.UpgradeCards.Max(c => c.Id) + 1, UpgradeCardId = next[Random.Shared.Next(next.Count)].Id };
            player.UpgradeCards.RemoveAll(cards.Contains);
            player.UpgradeCards.Add(fused);
            return new FuseUpgradeCardResponse(request, SerializationRules.BalanceInfo | SerializationRules.UpgradeCardInfo, player) { Success = true, NewCardId = fused.Id };
        }

        private static PlayerPlane OwnPlane(Player player, int playerPlaneId)
        {
            return player.Planes.FirstOrDefault(p => p.Id == playerPlaneId)
                ?? throw new InvalidOperationException($"Player {player.Id} has no plane {playerPlaneId}");
        }

        private static PlayerPlane PlaneUnderRepair(Player player, int playerPlaneId)
        {
            PlayerPlane plane = OwnPlane(player, playerPlaneId);
            if (!plane.IsUnderRepair() || plane.GetRepairRemainingTime() <= 0)
                throw new InvalidOperationException($"Plane {playerPlaneId} is not under repair");
            return plane;
        }

        internal static void StartRepair(PlayerPlane plane)
        {
            plane.RepairStartedOn = DateTime.UtcNow;
            plane.RepairSecondsRemaining = plane.Plane.RepairSeconds;
        }

        /// <summary>
        /// The client counts a repair down from the RepairSecondsRemaining of the answer that
        /// brought it, so before each request they are set to the seconds left now; a repair
        /// whose time is over ends.
        /// </summary>
        internal static void CountDownRepairs(PlayerRecord record)
        {
            foreach (PlayerPlane plane in record.Player.Planes.Where(p => p.IsUnderRepair()))
            {
                plane.RepairSecondsRemaining = Math.Max(0, plane.GetRepairRemainingTime());
                if (plane.RepairSecondsRemaining == 0)
                    EndRepair(plane);
            }
        }

        private static void EndRepair(PlayerPlane plane)
        {
            plane.RepairStartedOn = null;
            plane.RepairSecondsRemaining = 0;
        }

        private static PlayerUpgradeCard OwnCard(Player player, int playerCardId)
        {
            return player.UpgradeCards.FirstOrDefault(c => c.Id == playerCardId)
                ?? throw new InvalidOperationException($"Player {player.Id} has no card {playerCardId}");
        }

        /// <summary>
        /// Takes the price in HC or SC.
        /// </summary>
        private void Pay(Player player, Currency currency, int price)
        {
            Economy.AddCurrency(player, currency == Currency.HC ? Storage.GetHC() : Storage.GetSC(), -price);
        }
    }
}
