using System;

namespace MS.Data.DTO.Request
{
    /// <summary>
    /// Buys a shop item. VendorToken and VendorReceipt carry the store's proof for real-money
    /// items.
    /// </summary>
    [Serializable]
    public class BuyRequest : MsOperationRequest
    {
        public int shopItemId { get; set; }
        public int Quantity { get; set; }
        public string VendorToken { get; set; }
        public string VendorReceipt { get; set; }

        public BuyRequest()
        {
            OperationCode = MsOperationCode.ProgressOperationCode;
            OperationSubCode = MsProgressOperationSubCode.Buy;
            Destination = RequestDestination.BackEnd;
            EndPoint = BackEndEndpoints.Buy;
        }
    }
}
