// Stand-in for Unity IAP's ProductDefinition: the store-specific id is the product id.
namespace UnityEngine.Purchasing
{
    public class ProductDefinition
    {
        internal ProductDefinition(string id)
        {
            this.id = id;
        }

        public string id { get; }

        public string storeSpecificId
        {
            get { return id; }
        }
    }
}
