// Stand-in for Unity IAP's PurchaseFailureReason: the stand-in store declines every unpaid purchase.
namespace UnityEngine.Purchasing
{
    public enum PurchaseFailureReason
    {
        PaymentDeclined
    }
}
