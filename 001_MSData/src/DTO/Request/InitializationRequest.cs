using System;

namespace MS.Data.DTO.Request
{
    /// <summary>
    /// Starts the session; the reply is an InitializationResponse with the player and daily goals.
    /// </summary>
    [Serializable]
    public class InitializationRequest : MsOperationRequest
    {
        public InitializationRequest()
        {
            OperationCode = MsOperationCode.ProgressOperationCode;
            OperationSubCode = MsProgressOperationSubCode.Initialization;
            Destination = RequestDestination.BackEnd;
            EndPoint = BackEndEndpoints.Initialization;
        }
    }
}
