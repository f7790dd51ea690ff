// Stand-in for Unity IAP's IPurchaseReceipt: a validated receipt.
namespace UnityEngine.Purchasing.Security
{
    public interface IPurchaseReceipt
    {
        string productID { get; }
    }
}
