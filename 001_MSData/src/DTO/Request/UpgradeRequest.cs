using System;

namespace MS.Data.DTO.Request
{
    /// <summary>
    /// Buys the upgrade in a slot, or re-rolls it when Reroll is set.
    /// </summary>
    [Serializable]
    public class UpgradeRequest : MsOperationRequest
    {
        public int PlayerPlaneId { get; set; }
        public bool Reroll { get; set; }
        public byte Slot { get; set; }

        public UpgradeRequest(int playerPlaneId, bool reroll, byte slot)
        {
            PlayerPlaneId = playerPlaneId;
            Reroll = reroll;
            Slot = slot;

            OperationCode = MsOperationCode.ProgressOperationCode;
            OperationSubCode = MsProgressOperationSubCode.Upgrade;
            Destination = RequestDestination.BackEnd;
            EndPoint = BackEndEndpoints.Upgrade;
        }
    }
}
