/*
 * Asks the back end's get-storage endpoint for the storage of one version. The version travels as
 * a string, so a null Version is written as a false presence flag and read back as null.
 */
using System;

namespace MS.Data.DTO.Request.BackEnd
{
    [Serializable]
    public class GetStorageHttpRequest : MsOperationRequest
    {
        /// <summary>
        /// The storage version to fetch, as GetCurrentStorageVersionResponse reported it.
        /// </summary>
        public string Version { get; set; }

        public GetStorageHttpRequest(string version)
        {
            Version = version;

            OperationCode = MsOperationCode.ProgressOperationCode;
            OperationSubCode = MsProgressOperationSubCode.GetStorageHttp;
            Destination = RequestDestination.BackEnd;
            EndPoint = BackEndEndpoints.GetStorage;
        }
    }
}
