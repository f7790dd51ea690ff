// Stand-in for Unity IAP's InitializationFailureReason: the stand-in store never fails to initialize.
namespace UnityEngine.Purchasing
{
    public enum InitializationFailureReason
    {
    }
}
