// Stand-in for Unity IAP's UnityPurchasing: opens a StandInStore with the builder's products.
namespace UnityEngine.Purchasing
{
    public static class UnityPurchasing
    {
        /// <summary>
        /// Always succeeds: listener.OnInitialized is called before this returns, with the store as
        /// both controller and extension provider.
        /// </summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            StandInStore store = new StandInStore(listener, builder.Products);
            listener.OnInitialized(store, store);
        }
    }
}
