// Part of the stand-in for the game's server: the tutorial steps the player has passed.
using MS.Data;
using MS.Data.DTO.Request;
using MS.Data.DTO.Response;
using MS.Data.DTO.Response.PlayerUpdate;
using MS.Data.Entity;

namespace GameServer
{
    /// <summary>
    /// The backend request that marks tutorial steps done.
    /// </summary>
    public class TutorialHandlers
    {
        private readonly Server Server;

        public TutorialHandlers(Server server)
        {
            Server = server;
        }

        public void Add()
        {
            Server.Http.Routes.Add<UpdateTutorialStatusRequest>(BackEndEndpoints.UpdateTutorialStep, UpdateTutorialStep);
        }

        /// <summary>
        /// ORs the step flags into the player's status, so steps done before stay done; the answer
        /// carries the player's general info, the status with it.
        /// </summary>
        private MsOperationResponse UpdateTutorialStep(UpdateTutorialStatusRequest request, PlayerRecord player)
        {
            player.Player.TutorialStatus |= request.Step;
            return new UpdateTutorialStatusResponse(request, SerializationRules.GeneralInfo, player.Player) { Success = true };
        }
    }
}
