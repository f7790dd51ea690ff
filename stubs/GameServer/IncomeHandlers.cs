// Part of the stand-in for the game's server: the game-mode income collected on the level chooser.
using System;
using System.Collections.Generic;
using System.Linq;
using MS.Data;
using MS.Data.DTO.Request.Farm;
using MS.Data.DTO.Response;
using MS.Data.DTO.Response.Farm;
using MS.Data.Entity;

namespace GameServer
{
    /// <summary>
    /// Each map of the storage is a tile of the level chooser, played in the first game parameters
    /// of the map's mode, and the player's incomes are one for each of them, in the order of the
    /// maps. An empty list means that none has been collected yet. A collected income pays the
    /// "GameModeIncome" amount of the "GameModeIncomeCurrency" and builds up again for the
    /// parameters' IncomeCooldown.
    /// </summary>
    public class IncomeHandlers
    {
        private readonly Server Server;
        private readonly EconomyHandlers Economy;

        public IncomeHandlers(Server server)
        {
            Server = server;
            Economy = new EconomyHandlers(server);
        }

        public void Add()
        {
            Server.Http.Routes.Add<GetGameModeIncomeRequest>(BackEndEndpoints.GetGameModeIncome, GetGameModeIncome);
        }

        /// <summary>
        /// Refused below "GameModeIncomeStartsOnLevel", for game parameters no map is played in, and
        /// while the income is still building up.
        /// </summary>
        private MsOperationResponse GetGameModeIncome(GetGameModeIncomeRequest request, PlayerRecord player)
        {
            MsStorage storage = Server.Data.Storage;
            int startLevel = storage.GetParameterValue<int>(ParameterNames.GameModeIncomeStartsOnLevel);
            if (player.Player.Level < startLevel)
                throw new InvalidOperationException($"Game mode income starts on level {startLevel}");

            List<GameParameters> modes = storage.Maps.Select(m => storage.GameParameters.First(p => p.Mode == m.Mode)).ToList();
            int index = modes.FindIndex(p => p.Id == request.GameParametersId);
            if (index < 0)
                throw new InvalidOperationException($"No income for game parameters {request.GameParametersId}");
            if (player.GameModeIncomes.Count == 0)
                player.GameModeIncomes.AddRange(modes.Select(p => new GameModeIncomeClock { DueUtc = DateTime.MinValue }));

            GameModeIncomeClock income = (GameModeIncomeClock)player.GameModeIncomes[index];
            if (income.DueUtc > DateTime.UtcNow)
                throw new InvalidOperationException($"The income of game parameters {request.GameParametersId} is still building up");

            int currencyId = storage.GetParameterValue<int>("GameModeIncomeCurrency");
            Economy.AddCurrency(player.Player, storage.Currencies.First(c => c.Id == currencyId), storage.GetParameterValue<int>("GameModeIncome"));
            income.DueUtc = DateTime.UtcNow.AddSeconds(modes[index].IncomeCooldown);
            return new GetGameModeIncomeResponse(request, SerializationRules.BalanceInfo, player.Player)
            {
                Success = true,
                GameModeIncomes = player.GameModeIncomes
            };
        }
    }
}
