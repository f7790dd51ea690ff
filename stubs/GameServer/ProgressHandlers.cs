// Part of the stand-in for the game's server: the player's progress requests.
using MS.Data;
using MS.Data.DTO.Request;
using MS.Data.DTO.Response;
using MS.Data.DTO.Response.PlayerUpdate;
using MS.Data.Entity;

namespace GameServer
{
    /// <summary>
    /// The backend requests about the player's own progress.
    /// </summary>
    public class ProgressHandlers
    {
        private readonly Server Server;

        public ProgressHandlers(Server server)
        {
            Server = server;
        }

        public void Add()
        {
            Server.Http.Routes.Add<InitializationRequest>(BackEndEndpoints.Initialization, Initialization);
        }

        /// <summary>
        /// The whole player, which the client takes as its own, with its daily goals and game mode
        /// incomes.
        /// </summary>
        private MsOperationResponse Initialization(InitializationRequest request, PlayerRecord player)
        {
            return new InitializationResponse(request, SerializationRules.AllInfo, player.Player)
            {
                Success = true,
                DailyGoals = player.DailyGoals,
                GameModeIncomes = player.GameModeIncomes
            };
        }
    }
}
