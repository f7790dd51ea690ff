using System;
using MS.Data.Entity.Boxes;

namespace MS.Data.DTO.Request
{
    /// <summary>
    /// An OpenBoxRequest, so the response copies Type from it. BoxOpenId names an earlier opening
    /// to re-roll; it is null for a new one.
    /// </summary>
    [Serializable]
    public class OpenBoxInNewWayRequest : OpenBoxRequest
    {
        public string BoxOpenId { get; set; }

        public OpenBoxInNewWayRequest(BoxType type) : base(type)
        {
            OperationSubCode = MsProgressOperationSubCode.OpenBoxInNewWay;
            EndPoint = BackEndEndpoints.OpenBoxInNewWay;
        }
    }
}
