/*
 * Builds the back-end request that takes a fitted player card off its plane; only the card id is
 * sent, so the plane is not named.
 */
using System;

namespace MS.Data.DTO.Request.Upgrades
{
    [Serializable]
    public class RemoveUpgradeCardRequest : MsOperationRequest
    {
        public int PlayerCardId { get; set; }

        public RemoveUpgradeCardRequest(int playerCardId)
        {
            PlayerCardId = playerCardId;

            OperationCode = MsOperationCode.ProgressOperationCode;
            OperationSubCode = MsProgressOperationSubCode.RemoveUpgradeCard;
            Destination = RequestDestination.BackEnd;
            EndPoint = BackEndEndpoints.RemoveUpgradeCard;
        }
    }
}
