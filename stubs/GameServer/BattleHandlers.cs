// Part of the stand-in for the game's server: the requests of a battle and of its rewards.
using System;
using MS.Data;
using MS.Data.DTO.Request;
using MS.Data.DTO.Request.Ad;
using MS.Data.DTO.Response;
using MS.Data.Entity;

namespace GameServer
{
    /// <summary>
    /// A player in a battle may ask for the plane another one flies; after a match, an ad gives
    /// the small box tokens it gave once more.
    /// </summary>
    public class BattleHandlers
    {
        private readonly Server Server;
        private readonly EconomyHandlers Economy;

        public BattleHandlers(Server server)
        {
            Server = server;
            Economy = new EconomyHandlers(server);
        }

        public void Add()
        {
            Server.Photon.Requests.Add<GetPlayerPlaneRequest>(WwGameOperationSubCode.GetPlayerPlaneRequest, GetPlayerPlane);
            Server.Http.Routes.Add<WatchAdForPrizeRequest>(BackEndEndpoints.WatchAdForPrize, WatchAdForPrize);
        }

        /// <summary>
        /// Refused outside a battle and for an index with no plane in the air.
        /// </summary>
        private MsOperationResponse GetPlayerPlane(GetPlayerPlaneRequest request, PlayerRecord record)
        {
            Battle battle = Server.Photon.RoomOf(record.Player.Id.ToString())?.Match?.Battle ?? throw new InvalidOperationException("Not in a battle");
            PlayerPlane plane = battle.PlaneOf(request.PlayerUniqueIndex) ?? throw new InvalidOperationException($"No plane {request.PlayerUniqueIndex} in the air");
            return new GetPlayerPlaneResponse(request) { Success = true, PlayerPlane = plane };
        }

        /// <summary>
        /// Counts a prize ad; refused beyond the tokens the last match gave, and once they are given.
        /// </summary>
        private MsOperationResponse WatchAdForPrize(WatchAdForPrizeRequest request, PlayerRecord record)
        {
            if (request.Prize <= 0 || request.Prize > record.PrizeTokens)
                throw new InvalidOperationException($"No prize of {request.Prize} tokens to give again");
            Economy.WatchAd(record.Player, AdWatchType.IncreasePrizeWatch);
            Economy.AddCurrency(record.Player, Server.Data.Storage.GetSmallBoxTokens(), request.Prize);
            record.PrizeTokens = 0;
            return new MsOperationResponse(request) { Success = true };
        }
    }
}
