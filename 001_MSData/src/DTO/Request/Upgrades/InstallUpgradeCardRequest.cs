/*
 * Builds the back-end request that fits one player card onto a player plane at the given slot,
 * sent as a progress operation to the InstallUpgradeCard endpoint.
 */
using System;

namespace MS.Data.DTO.Request.Upgrades
{
    [Serializable]
    public class InstallUpgradeCardRequest : MsOperationRequest
    {
        public int PlayerCardId { get; set; }
        public int PlayerPlaneId { get; set; }
        /// <summary>
        /// One byte, so the slot number sent ranges from 0 to 255.
        /// </summary>
        public byte Slot { get; set; }

        public InstallUpgradeCardRequest(int playerCardId, int playerPlaneId, byte slot)
        {
            PlayerCardId = playerCardId;
            PlayerPlaneId = playerPlaneId;
            Slot = slot;

            OperationCode = MsOperationCode.ProgressOperationCode;
            OperationSubCode = MsProgressOperationSubCode.InstallUpgradeCard;
            Destination = RequestDestination.BackEnd;
            EndPoint = BackEndEndpoints.InstallUpgradeCard;
        }
    }
}
