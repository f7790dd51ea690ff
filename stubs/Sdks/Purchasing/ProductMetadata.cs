// Stand-in for Unity IAP's ProductMetadata: what the store shows for a product.
namespace UnityEngine.Purchasing
{
    public class ProductMetadata
    {
        /// <summary>
        /// Internal, and without the description that Unity IAP's public constructor also takes.
        /// </summary>
        internal ProductMetadata(string localizedTitle, string localizedPriceString, string isoCurrencyCode, decimal localizedPrice)
        {
            this.localizedTitle = localizedTitle;
            this.localizedPriceString = localizedPriceString;
            this.isoCurrencyCode = isoCurrencyCode;
            this.localizedPrice = localizedPrice;
        }

        public string localizedTitle { get; }

        public string localizedPriceString { get; }

        public string isoCurrencyCode { get; }

        public decimal localizedPrice { get; }
    }
}
