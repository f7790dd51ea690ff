/*
 * Sends one GameParameters id to the back end's game-mode-income endpoint. The id goes out as a
 * four-byte integer between EndPoint and OperationCode.
 */
using System;

namespace MS.Data.DTO.Request.Farm
{
    /// <summary>
    /// Collects the income of the game mode with these GameParameters.
    /// </summary>
    [Serializable]
    public class GetGameModeIncomeRequest : MsOperationRequest
    {
        public int GameParametersId { get; set; }

        public GetGameModeIncomeRequest(int gameParametersId)
        {
            GameParametersId = gameParametersId;

            OperationCode = MsOperationCode.ProgressOperationCode;
            OperationSubCode = MsProgressOperationSubCode.GetGameModeIncome;
            Destination = RequestDestination.BackEnd;
            EndPoint = BackEndEndpoints.GetGameModeIncome;
        }
    }
}
