using System;

namespace MS.Data.DTO.Request.Router
{
    /// <summary>
    /// Asks the router where a client of this version connects; the reply is a
    /// GetServerConfigurationsResponse.
    /// </summary>
    [Serializable]
    public class GetServerConfigurationsRequest : MsOperationRequest
    {
        public string Version { get; set; }

        public GetServerConfigurationsRequest(string version)
        {
            Version = version;

            OperationCode = MsOperationCode.RouterOperationCode;
            OperationSubCode = MsProgressOperationSubCode.GetServerConfigurationsHttp;
            Destination = RequestDestination.Router;
            EndPoint = BackEndEndpoints.GetServerConfigurations;
        }
    }
}
