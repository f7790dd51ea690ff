// Stand-in for Unity IAP's Product: always available; receipt and transactionID stay null until paid.
namespace UnityEngine.Purchasing
{
    public class Product
    {
        internal Product(ProductDefinition definition, ProductMetadata metadata)
        {
            this.definition = definition;
            this.metadata = metadata;
        }

        public ProductDefinition definition { get; }

        public ProductMetadata metadata { get; }

        public bool availableToPurchase
        {
            get { return true; }
        }

        public string receipt { get; internal set; }

        public string transactionID { get; internal set; }
    }
}
