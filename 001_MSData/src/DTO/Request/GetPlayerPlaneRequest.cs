using System;

namespace MS.Data.DTO.Request
{
    /// <summary>
    /// Asks the match for the plane of the player with that index.
    /// </summary>
    [Serializable]
    public class GetPlayerPlaneRequest : MsOperationRequest
    {
        public byte PlayerUniqueIndex { get; set; }

        public GetPlayerPlaneRequest(byte playerUniqueIndex)
        {
            PlayerUniqueIndex = playerUniqueIndex;

            OperationCode = MsOperationCode.GameOperationCode;
            OperationSubCode = WwGameOperationSubCode.GetPlayerPlaneRequest;
            Destination = RequestDestination.ProgressServer;
        }
    }
}
