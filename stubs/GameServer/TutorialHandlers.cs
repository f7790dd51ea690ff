// Part of the stand-in for the game's server: the tutorial steps the player has passed.
using MS.Data;
using MS.Data.DTO.Request;
using MS.Data.DTO.Response;
using MS.Data.DTO.Response.PlayerUpdate;
using MS.Data.Entity;

namespace GameServer
{
    /// <summary>
    /// The backend request that marks tutorial steps done, and the steps that the game checks and
    /// leaves to the server, each done at the event its hint or check points to.
    /// </summary>
    public class TutorialHandlers
    {
        /// <summary>
        /// The end of a match, the first one counting: the flight intro's take-off, the first
        /// fight with its spawn intro and plane choice, and the first plane's turn in the squad.
        /// </summary>
        public const TutorialStep MatchEnded = TutorialStep.FirstFlightIntro | TutorialStep.FirstFlight | TutorialStep.FirstFightCompleted
            | TutorialStep.TutorialCombat4 | TutorialStep.SelectPlane | TutorialStep.UpgradeForSecondPlaneClick;

        /// <summary>
        /// A match joined from the squad panel.
        /// </summary>
        public const TutorialStep MatchJoined = TutorialStep.Squad;

        /// <summary>
        /// The tutorial box opened, then claimed with the second plane's cards.
        /// </summary>
        public const TutorialStep TutorialBoxOpened = TutorialStep.BoxIntro;
        public const TutorialStep TutorialBoxClaimed = TutorialStep.OpenFirstPlane | TutorialStep.PurchaseSecondPlaneCompleted;

        /// <summary>
        /// A daily goal claimed.
        /// </summary>
        public const TutorialStep GoalClaimed = TutorialStep.Goals;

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
