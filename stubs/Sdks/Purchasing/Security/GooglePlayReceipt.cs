// Stand-in for Unity IAP's GooglePlayReceipt: a validated Google Play receipt; the stand-in validator never gives one.
namespace UnityEngine.Purchasing.Security
{
    public class GooglePlayReceipt : IPurchaseReceipt
    {
        public string productID { get; }

        public string purchaseToken { get; }
    }
}
