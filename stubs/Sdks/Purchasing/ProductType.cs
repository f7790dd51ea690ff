// Stand-in for Unity IAP's ProductType.
namespace UnityEngine.Purchasing
{
    public enum ProductType
    {
        Consumable
    }
}
