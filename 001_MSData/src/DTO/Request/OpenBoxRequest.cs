/*
 * Builds the back-end request that opens a box of the given BoxType, sent as a progress operation
 * with the OpenBox sub-code and endpoint.
 */
using System;
using MS.Data.Entity.Boxes;

namespace MS.Data.DTO.Request
{
    [Serializable]
    public class OpenBoxRequest : MsOperationRequest
    {
        public BoxType Type { get; set; }

        public OpenBoxRequest(BoxType type)
        {
            Type = type;

            OperationCode = MsOperationCode.ProgressOperationCode;
            OperationSubCode = MsProgressOperationSubCode.OpenBox;
            Destination = RequestDestination.BackEnd;
            EndPoint = BackEndEndpoints.OpenBox;
        }
    }
}
