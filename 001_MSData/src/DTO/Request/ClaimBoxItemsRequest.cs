/*
 * Sends a box claim to the back end's claim-box-items endpoint. The constructor sets the opening's
 * id and the box type together with the routing, so nothing else needs setting before sending.
 */
using System;
using MS.Data.Entity.Boxes;

namespace MS.Data.DTO.Request
{
    /// <summary>
    /// Takes the items of the box opening that OpenId names.
    /// </summary>
    [Serializable]
    public class ClaimBoxItemsRequest : MsOperationRequest
    {
        public string OpenId { get; set; }
        public BoxType Type { get; set; }

        public ClaimBoxItemsRequest(string openId, BoxType type)
        {
            OpenId = openId;
            Type = type;

            OperationCode = MsOperationCode.ProgressOperationCode;
            OperationSubCode = MsProgressOperationSubCode.ClaimBoxItems;
            Destination = RequestDestination.BackEnd;
            EndPoint = BackEndEndpoints.ClaimBoxItems;
        }
    }
}
