/*
 * Claims the gift of one daily goal from the back end. The base writes properties by name, so the
 * wire order is Destination, EndPoint, GoalForPlayerId, OperationCode, OperationSubCode, PlayerId.
 */
using System;

namespace MS.Data.DTO.Request
{
    [Serializable]
    public class ClaimDailyGoalGiftRequest : MsOperationRequest
    {
        public int PlayerId { get; set; }
        public int GoalForPlayerId { get; set; }

        public ClaimDailyGoalGiftRequest(int playerId, int goalForPlayerId)
        {
            PlayerId = playerId;
            GoalForPlayerId = goalForPlayerId;

            OperationCode = MsOperationCode.ProgressOperationCode;
            OperationSubCode = MsProgressOperationSubCode.ClaimDailyGoalGift;
            Destination = RequestDestination.BackEnd;
            EndPoint = BackEndEndpoints.ClaimDailyGoalGift;
        }
    }
}
