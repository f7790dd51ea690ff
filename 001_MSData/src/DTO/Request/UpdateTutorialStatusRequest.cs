using System;
using MS.Data.Entity;

namespace MS.Data.DTO.Request
{
    /// <summary>
    /// Marks the step flags completed; the server ORs them into the player's status.
    /// </summary>
    [Serializable]
    public class UpdateTutorialStatusRequest : MsOperationRequest
    {
        public TutorialStep Step { get; set; }

        public UpdateTutorialStatusRequest(TutorialStep step)
        {
            Step = step;

            OperationCode = MsOperationCode.ProgressOperationCode;
            OperationSubCode = MsProgressOperationSubCode.UpdateTutorialStep;
            Destination = RequestDestination.BackEnd;
            EndPoint = BackEndEndpoints.UpdateTutorialStep;
        }
    }
}
