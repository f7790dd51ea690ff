using System;
using System.Collections.Generic;

namespace MS.Data.DTO.Request.Upgrades
{
    /// <summary>
    /// Fuses the player's cards into a new one; the reply names it.
    /// </summary>
    [Serializable]
    public class FuseUpgradeCardRequest : MsOperationRequest
    {
        public List<int> PlayerCardIds { get; set; }

        public FuseUpgradeCardRequest(List<int> playerCardIds)
        {
            PlayerCardIds = playerCardIds;

            OperationCode = MsOperationCode.ProgressOperationCode;
            OperationSubCode = MsProgressOperationSubCode.FuseUpgradeCard;
            Destination = RequestDestination.BackEnd;
            EndPoint = BackEndEndpoints.FuseUpgradeCard;
        }
    }
}
